/*
 * One launchpad icon. On injection it localizes its label from the app settings. On Start it shows
 * a task marker when the player's active job's settings match this icon's, sets a lock animation
 * state from tutorial progress and plays an intro tween. Launch executes LaunchAppCommand with
 * null arguments, so every launch from an icon goes through history. PopUnlock plays the unlock
 * particles and sound.
 */
using DG.Tweening;
using SeldeTra.ForHireApp;
using SeldeTra.History;
using SeldeTra.Tutorial;
using Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.LaunchpadApp
{
    public class AppIconView : MonoBehaviour
    {
        [SerializeField]
        private SeldeTraettings _appSettings;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private TMP_Text _labelText;

        [SerializeField]
        private GameObject _taskIndicator;

        [SerializeField]
        private ParticleSystem _unlockPopParticleSystem;

        /// <summary>
        /// The tutorial job step at which this icon unlocks. It is compared with CurrentJobStep
        /// only while the tutorial job is incomplete.
        /// </summary>
        [SerializeField]
        private int _activeAtTutorialStep;

        private SoundManager _soundManager;

        [SerializeField]
        private SoundGroup _unlockStartSound;
        [SerializeField]
        private SoundGroup _unlockPopSound;


        private TutorialController _tutorialController;

        private PlayerJobController _playerjobController;

        private LaunchAppCommand _launchAppCommand;

        [Inject]
        private void Construct(LaunchAppCommand launchAppCommand, TutorialController tutorialController, 
                               PlayerJobController playerjobController, SoundManager soundManager, Localizer localizer)
        {
            _tutorialController = tutorialController;
            _playerjobController = playerjobController;
            _launchAppCommand = launchAppCommand;
            _soundManager = soundManager;
            // The label is optional; when present it is localized during injection, before Start
            // runs.
            if (_labelText != null)
            {
                _labelText.text = localizer[_appSettings.Label];
            }
        }


        private void Start()
        {
            // An icon without a button skips all state and animation setup.
            if (_button == null)
                return;

            if (_taskIndicator != null)
            {
                _taskIndicator.SetActive(_playerjobController.GetActiveSeldeTraettings() == _appSettings);
            }

            // Example with _activeAtTutorialStep 2: step 1 shows Locked, step 2 plays Unlock with
            // its start sound, and step 3 shows Unlocked. Once the tutorial job is done, every
            // icon shows Unlocked.
            if (!_tutorialController.HasCompletedTutorialJob)
            {
                if (_activeAtTutorialStep > _tutorialController.CurrentJobStep)
                {
                    if (_animator != null)
                    {
                        _animator.SetTrigger("Locked");
                    }
                }
                else if (_activeAtTutorialStep == _tutorialController.CurrentJobStep)
                {
                    if (_animator != null)
                    {
                        _animator.SetTrigger("Unlock");
                        // The start sound plays only when an animator is assigned.
                        _soundManager.PlaySfx(_unlockStartSound.GetClip());
                    }
                }
                else
                {
                    if (_animator != null)
                    {
                        _animator.SetTrigger("Unlocked");
                    }
                }
            }
            else
            {
                if (_animator != null)
                {
                    _animator.SetTrigger("Unlocked");
                }
            }

            // From() makes the tweens start at the given values. The icon moves in from 300 units
            // back and fades in over 0.4 seconds.
            Tweener moveTween = transform.DOLocalMove(Vector3.back * 300f, 0.4f).SetEase(Ease.OutBack).From();
            Tweener fadeTween = _button.image.DOFade(0f, 0.4f).From();
            // A random delay of up to 0.1 seconds staggers icons that start together. SetId(this)
            // tags the sequence with this component.
            Sequence sequence = DOTween.Sequence().Join(moveTween).Join(fadeTween).SetDelay(Random.Range(0f, 0.1f)).SetId(this);
            sequence.Play();
        }

        public void PopUnlock()
        {
            _unlockPopParticleSystem.Play();
            _soundManager.PlaySfx(_unlockPopSound.GetClip());
        }

        public void Launch()
        {
            // Passes null launch arguments, unlike the show-details handlers, which pass typed
            // ones.
            _launchAppCommand.Execute(_appSettings, null);
        }
    }
}
