/*
 * Collects dialogues in a queue, skipping duplicates found with Equals, and hands them one at a
 * time to a requester through a callback. ShowDialogues returns a promise that every call shares
 * until Clear resolves it. FinishDialogues unloads the overlay scene named in the settings.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public partial class CharacterMessageController
{
    private readonly CalvaVan.Utils.SceneLoader _sceneLoader;
    private readonly AppSettings _appSettings;

    private Promise _scenePromise;
    private Promise _showingPromise;

    private Queue<Dialogue> _dialogues = new Queue<Dialogue>();

    [Inject]
    public CharacterMessageController(
        CalvaVan.Utils.SceneLoader sceneLoader,
        AppSettings appSettings)
    {
        _sceneLoader = sceneLoader;
        _appSettings = appSettings;
    }

    /// <summary>
    /// Returns the local copy rather than the field because Clear nulls the field. When nothing
    /// ends up queued, for example on empty input or only duplicates, Clear runs at once and the
    /// returned promise is already resolved.
    /// </summary>
    public IPromise ShowDialogues(IEnumerable<Dialogue> dialogues)
    {
        if (_showingPromise == null)
        {
            _showingPromise = new Promise();
        }

        foreach (var dialogue in dialogues)
        {
            QueueDialogue(dialogue);
        }

        _showingPromise.Done();
        var showingPromise = _showingPromise;

        if (!_dialogues.Any())
        {
            Clear();
        }

        return showingPromise;
    }

    public void QueueDialogue(Dialogue dialogue)
    {
        if (_dialogues.Any(d => d.Equals(dialogue)))
        {
            Debug.LogWarningFormat("Dialogue already exists , tag: {0}", dialogue.Tag);
            return;
        }

        _dialogues.Enqueue(dialogue);

        LoadCharacterMessageScreen()
            .WithName("ScenePromiseCharacterOverlay")
            .Done(() => { _scenePromise = null; });
    }
    
    public void RequestDialogue(System.Action<Dialogue> onDialogueRequested)
    {
        // Passes null when the queue is empty, and the view treats that as the end of the
        // sequence.
        onDialogueRequested(_dialogues.Count == 0 ? null : _dialogues.Dequeue());
    }

    public void FinishDialogues()
    {
        SceneManager.UnloadScene(_appSettings.CharacterMessageScene);
    }

    public void Clear()
    {
        if (_showingPromise != null)
        {
            _showingPromise.Resolve();
            _showingPromise = null;
        }

        _dialogues.Clear();
    }
}
