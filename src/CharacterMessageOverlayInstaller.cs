/*
 * Binds the serialized main view and message display instances in the container so scene objects
 * can have them injected.
 */
using UnityEngine;
using Zenject;

public class CharacterMessageOverlayInstaller : MonoInstaller
{
    #region Fields
    [SerializeField] private CharacterMessageMainView _mainView;
    [SerializeField] private MessageDisplay _messageDisplay;
    #endregion

    public override void InstallBindings()
    {
        Container.BindInstance<CharacterMessageMainView>(_mainView);
        Container.BindInstance<MessageDisplay>(_messageDisplay);
    }
}
