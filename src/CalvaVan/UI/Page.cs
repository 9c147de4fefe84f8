using UnityEngine;

namespace CalvaVan.UI
{
    /// <summary>
    /// One page of a PageGroup, a direct child of the group's GameObject. The group shows it by
    /// activating its GameObject.
    /// </summary>
    public class Page : MonoBehaviour
    {
    }
}
