/*
 * Runs the overlay's dialogue loop. When enabled it asks the controller for a dialogue and shows
 * it with the blocker on; when the display finishes, it turns the blocker off and asks again. A
 * null dialogue ends the loop by hiding the display and then unloading the scene. Destroying the
 * view calls Clear, so the caller's promise resolves.
 */
using Common.Content;
using Common.Repositories;
using UnityEngine;
using Zenject;

public class CharacterMessageMainView : MonoBehaviour
{
    #region Fields
    [SerializeField] private GameObject _blocker;
    [SerializeField] private MessageDisplay _messageDisplay;
    
    private CharacterRepository _characterRepository;
    private CharacterMessageController _characterMessageController;
    private SoundManager _soundManager;
    #endregion

    #region Initialize
    [Inject]
    private void Construct(
        CharacterMessageController characterMessageController, 
        CharacterRepository characterRepository,
        SoundManager soundManager
    )
    {
        _characterMessageController = characterMessageController;
        _characterRepository = characterRepository;
        _soundManager = soundManager;
    }
    #endregion

    #region Unity lifecycle
    private void Awake()
    {
        _blocker.SetActive(false);
    }

    private void OnEnable()
    {
        RequestDialogue();
    }

    private void OnDestroy()
    {
        _characterMessageController.Clear();
    } 
    #endregion

    private void RequestDialogue()
    {
        _characterMessageController.RequestDialogue(DisplayCharacter);
    }

    /// <summary>
    /// A missing character only logs a warning, and the display is still called with null. A
    /// non-empty tag also plays the voice clip keyed by that tag.
    /// </summary>
    public void DisplayCharacter(Dialogue dialogue)
    {
        if (dialogue == null)
        {
            Hide();
            return;
        }

        var character = _characterRepository.GetCharacterById(dialogue.CharacterId);


        var text = dialogue.Text;

        if(character == null)
        {
            Debug.LogWarning("Trying to display a dialogue with character [null]");
        }

        if(!string.IsNullOrEmpty(dialogue.Tag))
        {
            _soundManager.PlayVoice(dialogue.Tag);
        }

        _blocker.SetActive(true);

        _messageDisplay
            .Display(character, text)
            .Done(OnDialogueDone);
    }

    private void Hide()
    {
        _blocker.SetActive(false);

        // The scene unload waits until the display's hide promise completes.
        _messageDisplay.Hide()
            .Done(() => _characterMessageController.FinishDialogues());
    }

    private void OnDialogueDone()
    {
        _blocker.SetActive(false);
        RequestDialogue();
    }
}
