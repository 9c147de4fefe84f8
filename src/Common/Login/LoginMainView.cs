using UnityEngine;

namespace Common.Login
{
    /// <summary>
    /// Root view of the login scene; LoginInstaller binds it so the login views can reach it.
    /// </summary>
    public class LoginMainView : MonoBehaviour
    {
    }
}
