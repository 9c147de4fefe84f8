/*
 * InstallBindings is empty, so installing it adds no bindings.
 */
using Zenject;

namespace SeldeTra.BigBroccoliBashApp
{
    public class CommunityGameInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
