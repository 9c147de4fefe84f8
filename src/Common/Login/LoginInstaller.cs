/*
 * Binds the serialized LoginMainView instance into the Zenject container so other components can
 * have it injected.
 */
using UnityEngine;
using Zenject;

namespace Common.Login
{
    public class LoginInstaller : MonoInstaller
    {
        [SerializeField]
        private LoginMainView _mainView;
        public override void InstallBindings()
        {
            Container.BindInstance(_mainView);
        }
    }
}
