using Zenject;

namespace CalvaVan.Utils
{
    public static class DiContainerExtensions
    {
        /// <summary>
        /// Binds T as one shared instance, to itself and to every interface it implements.
        /// </summary>
        public static Binder BindAllAsSingle<T>(this DiContainer container)
        {
            return container.BindInterfacesAndSelfTo<T>().AsSingle();
        }
    }
}
