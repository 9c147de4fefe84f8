/*
 * Loads Unity scenes through coroutines and reports each load as a promise. A request for a scene
 * whose load is still pending gets that load's promise. Multi-scene requests load the first scene
 * in the requested mode and the rest additively. In single mode, requested scenes that are already
 * loaded are kept, only the missing ones load, and loaded scenes that weren't requested are
 * unloaded. The async variants hold activation until AllowSceneActivation is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalvaVan.Utils
{
    public sealed class SceneLoader
    {
        private readonly Common.ICoroutineProvider _coroutineProvider;
        /// <summary>
        /// Maps a scene name to its in-flight load; each entry is removed when its load settles.
        /// </summary>
        private readonly Dictionary<string, Promise> _pendingScenes;

        public SceneLoader(Common.ICoroutineProvider coroutineProvider)
        {
            AllowSceneActivation = true;
            _coroutineProvider = coroutineProvider;
            _pendingScenes = new Dictionary<string, Promise>();
        }

        /// <summary>
        /// A shared gate for every async load: while it is false, each load waits fully loaded but
        /// not activated.
        /// </summary>
        public bool AllowSceneActivation { get; set; }

        public IPromise LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return GetSceneLoadPromise(
                sceneName,
                (promise) => _coroutineProvider.StartCoroutine(LoadSceneRoutine(sceneName, mode, promise)));
        }

        public IPromise LoadScenes(params string[] sceneNames)
        { 
            return LoadScenes(LoadSceneMode.Single, sceneNames);
        }

        public IPromise LoadScenes(LoadSceneMode mode, params string[] sceneNames)
        {
            string[] scenesToLoad;
            if (mode == LoadSceneMode.Single)
            {
                // Example: with Main and Overlay loaded, a request for Overlay and App unloads
                // Main and loads only App. Since fewer scenes remain than were asked for, App
                // loads additively and Overlay stays. With only Main loaded and A, B requested,
                // nothing overlaps, so A loads single and replaces Main, and B loads additively.
                scenesToLoad = IntersectLoadedScenes(sceneNames);
                if (scenesToLoad.Length < sceneNames.Length) {
                    mode = LoadSceneMode.Additive;
                }
            }
            else {
                scenesToLoad = sceneNames;
            }
            // If every requested scene is already loaded, the array is empty and the combined
            // promise resolves at once.
            return Promise.All(scenesToLoad
                .Select((s, i) => LoadScene(s, i == 0 ? mode : LoadSceneMode.Additive))
                .ToArray());
        }

        public IPromise ReloadScenes(params string[] sceneNames)
        {
            // No check is made against loaded scenes: the first scene always loads single, so
            // scenes that are already open load again.
            return Promise.All(sceneNames
                     .Select((s, i) => LoadScene(s, i == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive))
                     .ToArray());
        }

        public IPromise LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return GetSceneLoadPromise(
                sceneName,
                (promise) => _coroutineProvider.StartCoroutine(LoadSceneRoutineAsync(sceneName, mode, promise)));
        }

        public IPromise LoadScenesAsync(params string[] sceneNames)
        {
            return LoadScenesAsync(LoadSceneMode.Single, sceneNames);
        }

        public IPromise LoadScenesAsync(LoadSceneMode mode, params string[] sceneNames)
        {
            string[] scenesToLoad;
            if (mode == LoadSceneMode.Single)
            {
                scenesToLoad = IntersectLoadedScenes(sceneNames);
                if (scenesToLoad.Length < sceneNames.Length)
                {
                    mode = LoadSceneMode.Additive;
                }
            }
            else
            {
                scenesToLoad = sceneNames;
            }
            
            return Promise.All(scenesToLoad
                .Select((s, i) => LoadSceneAsync(s, i == 0 ? mode : LoadSceneMode.Additive))
                .ToArray());
        }

        public IPromise ReloadScenesAsync(LoadSceneMode mode, params string[] sceneNames)
        {
            return Promise.All(sceneNames
                      .Select((s, i) => LoadSceneAsync(s, i == 0 ? mode : LoadSceneMode.Additive))
                      .ToArray());
        }

        private IEnumerator LoadSceneRoutine(string sceneName, LoadSceneMode mode, IPendingPromise promise)
        {
            SceneManager.LoadScene(sceneName, mode);
            // A scene loaded this way finishes on the next frame, so the promise resolves after
            // one yield.
            yield return null;
            promise.Resolve();
        }

        private IEnumerator LoadSceneRoutineAsync(string sceneName, LoadSceneMode mode, IPendingPromise promise)
        {
            var asyncOp = SceneManager.LoadSceneAsync(sceneName, mode);
            // Unity gives no operation for a scene that is not in the build.
            if (asyncOp == null)
            {
                promise.Reject(new Exception("Scene " + sceneName + " can't be loaded"));
                yield break;
            }
            // With activation held, Unity stops progress at 0.9, the point where loading is done
            // and only activation remains.
            asyncOp.allowSceneActivation = false;
            while (asyncOp.progress < 0.9f || !AllowSceneActivation)
            {
                yield return null;
            }
            // The promise resolves in this frame, but activation finishes on a later one, so the
            // scene may not be active yet when callers continue.
            asyncOp.allowSceneActivation = true;

            promise.Resolve();
        }

        private List<string> GetLoadedScenes()
        {
            var loadedScenes = new List<string>(SceneManager.sceneCount);
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                loadedScenes.Add(SceneManager.GetSceneAt(i).name);
            }
            return loadedScenes;
        }

        private IEnumerator UnloadScenes(string[] scenes)
        {
            // wait for end of frame just to make sure there are not dependencies on scripts in danger
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < scenes.Length; i++)
            {
                SceneManager.UnloadScene(scenes[i]);
            }
        }

        private string[] IntersectLoadedScenes(string[] sceneNames)
        {
            var loadedScenes = GetLoadedScenes();
            // These are the loaded scenes that weren't requested. If every loaded scene is in this
            // list, none of the request is open yet, and nothing is unloaded here because the
            // single-mode load will replace them.
            string[] scenesToUnload = loadedScenes.Except(sceneNames).ToArray();
            if (scenesToUnload.Length < SceneManager.sceneCount) 
            {
                // loaded scenes contain some/none of the scenes to load, remove already loaded scene to priorities which to load/unload
                sceneNames = sceneNames.Except(loadedScenes).ToArray();
                _coroutineProvider.StartCoroutine(UnloadScenes(scenesToUnload));
            }
            return sceneNames;
        }

        private Promise GetSceneLoadPromise(string sceneName, Action<Promise> initialAction)
        {
            // A pending load is returned as is, even when a different mode was asked for.
            if (_pendingScenes.ContainsKey(sceneName))
            {
                return _pendingScenes[sceneName];
            }

            var promise = new Promise();
            promise.Catch(ex => Debug.LogErrorFormat("[SCENELOADER]\tError loading {0}: {1}", sceneName, ex.Message));
            promise.Finally(() => _pendingScenes.Remove(sceneName));
            // The action runs before the promise is stored. If it settles synchronously, as for a
            // scene that can't be loaded, Finally removes nothing and the settled promise stays
            // cached.
            initialAction(promise);

            _pendingScenes[sceneName] = promise;

            return promise;
        }
    }
}
