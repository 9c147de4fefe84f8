/*
 * Zenject installer for the contacts app. It binds the main view and chat detail view as scene
 * instances, and binds a prefab-backed factory for each list row, chat bubble, episode item,
 * reward and detail tile. Each factory instantiates its prefab and injects the factory parameters
 * into the new object's Construct.
 */
using UnityEngine;
using Zenject;
using SeldeTra.VideosApp;
using CalvaVan.SeldeTra.ContactsApp;
using GalnoRex.Content;

namespace SeldeTra.ContactsApp
{
	public class ContactsAppInstaller : MonoInstaller
	{
		[SerializeField] private ContactsMainView _mainView;
		[SerializeField] private ChatDetailView _chatDetailView = null;
		
		// Main Contants Page
		[SerializeField] private ContactListItemView _contactListItemView;
		[SerializeField] private ChatListItemView _chatListItemView = null;
		
		// Chat and Messages
		[SerializeField] private ChatMessageBubbleView _userChatMessageView = null;
		[SerializeField] private ChatMessageBubbleView _botChatMessageView = null;
		
		[SerializeField] private SeldeTra.VideosApp.EpisodeListItemView _episodeListItemView = null;
		// Reward
		[SerializeField] private EpisodeReward _episodeReward = null;
		// Detailed Page
		[SerializeField] private ContactRelatedView _contactRelatedView;
		[SerializeField] private ContactPolaroidView _contactPolaroidView;

		public override void InstallBindings()
		{
			// Bound as single instances, so every view that asks for these gets the same scene
			// object.
			Container.BindInstance(_mainView);
			Container.BindInstance(_chatDetailView);
			
			// Create(character) instantiates this prefab and passes the character to
			// ContactListItemView.Construct.
			Container.BindFactory<Common.Content.Character, ContactListItemView, ContactListItemView.Factory>()
				.FromPrefab(_contactListItemView);
			
			Container.BindFactory<Conversation, ChatListItemView, ChatListItemView.Factory>()
				.FromPrefab(_chatListItemView);

			// The serialized field is typed as the base bubble view, but the prefab must carry a
			// UserChatMessageView for this binding to resolve.
			Container.BindFactory<SeldeTra.ContactsApp.Conversation.Message, UserChatMessageView, UserChatMessageView.Factory>()
				.FromPrefab(_userChatMessageView);
			
			Container.BindFactory<SeldeTra.ContactsApp.Conversation.Message, BotChatMessageView, BotChatMessageView.Factory>()
				.FromPrefab(_botChatMessageView);
			
			Container.BindFactory<Common.Content.EpisodeVideo, SeldeTra.VideosApp.EpisodeListItemView, SeldeTra.VideosApp.EpisodeListItemView.Factory>()
				.FromPrefab(_episodeListItemView);
			
			// Two parameters, an id and a reward combination, are passed to each created
			// EpisodeReward.
			Container.BindFactory<uint, VideoVO.RewardCombination, SeldeTra.VideosApp.EpisodeReward, SeldeTra.VideosApp.EpisodeReward.Factory>()
				.FromPrefab(_episodeReward);
			
			Container.BindFactory<Common.Content.Character, ContactRelatedView, ContactRelatedView.Factory>()
				.FromPrefab(_contactRelatedView);
			
			// This factory takes no parameters; the caller sets the image after creating the view.
			Container.BindFactory<ContactPolaroidView, ContactPolaroidView.Factory>()
				.FromPrefab(_contactPolaroidView);
		}
	}
}
