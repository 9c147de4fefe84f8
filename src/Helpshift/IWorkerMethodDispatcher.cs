/*
 * Declares a listener for when a dex has loaded, and a dispatcher that calls an API named by
 * strings with boxed arguments.
 */
namespace Helpshift
{
    public interface IDexLoaderListener
    {
        void onDexLoaded();
    }

    public interface IWorkerMethodDispacther
    {
        void resolveAndCallApi(string methodIdentifier, string api, object[] args);
    }
}
