using UnityEngine;

namespace SeldeTra.BigBroccoliBashApp
{
    /// <summary>
    /// Marks one child of a BroccoTreeSlotMachineColumn.
    /// </summary>
    public class BroccoTreeSlotMachineItem : MonoBehaviour
    {
    }
}
