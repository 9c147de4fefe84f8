/*
 * Handles a click that hides the top bar inventory, if a top bar is assigned, and then launches an
 * app using the settings returned by GetActiveSeldeTraettings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using HomeOverlay;
using SeldeTra.History;

namespace SeldeTra.ForHireApp
{
    public class ObjectiveSceneButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private TopBarView _topBarView;
        private LaunchAppCommand _launchAppCommand;
        private PlayerJobController _playerJobController;

        [Inject]
        void Construct(LaunchAppCommand launchAppCommand, PlayerJobController playerJobController)
        {
            _launchAppCommand = launchAppCommand;
            _playerJobController = playerJobController;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_topBarView != null)
            {
                _topBarView.ShowInventory(false);
            }
            // Passes the active settings from the job controller with null as the second argument.
            _launchAppCommand.Execute(_playerJobController.GetActiveSeldeTraettings(), null);
        }
    }
}
