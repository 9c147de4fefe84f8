using RSG;
using UnityEngine.SceneManagement;

public partial class CharacterMessageController
{
    /// <summary>
    /// Loads the overlay scene additively. While that load is pending, every call shares it; once
    /// the scene is loaded, calls resolve at once.
    /// </summary>
    private IPromise LoadCharacterMessageScreen()
    {
        if (_scenePromise != null)
        {
            return _scenePromise;
        }

        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == _appSettings.CharacterMessageScene)
            {
                return Promise.Resolved();
            }
        }

        var promise = new Promise();
        _scenePromise = promise;
        _sceneLoader.LoadScene(_appSettings.CharacterMessageScene, LoadSceneMode.Additive)
            .Then(() => promise.Resolve())
            .Catch(promise.Reject);
        return promise;
    }
}
