/*
 * Tests the Contacts app. Open launches it through LaunchAppCommand and, when its scene loads,
 * builds the installer, views and page hierarchy through SceneBuilder. It then installs them into
 * the host and activates the views. The helpers read private view fields by name. Image waits for
 * a download and returns the shown file's name, and Showing compares the page group's current
 * page. The tests change the server's content or player before boot, through the callback passed
 * to Open, then check the list, the detail page and the chat.
 */
using System;
using System.Linq;
using CalvaVan.SeldeTra.ContactsApp;
using CalvaVan.SeldeTra.SwordCollectionApp;
using CalvaVan.UI;
using Common.Content;
using Common.Repositories;
using EnhancedUI.EnhancedScroller;
using Newtonsoft.Json.Linq;
using SeldeTra;
using SeldeTra.ContactsApp;
using SeldeTra.History;
using SeldeTra.VideosApp;
using Temple.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SeldeTra.ContactsApp.Conversation;

public class ContactsTests
{
	/// <summary>
	/// Job id that the tests add to the server player's completed jobs. The ContactList test, which
	/// completes it, shows Ramses after meeting him on his detail page. The test that leaves it
	/// incomplete shows that a tap opens no detail page.
	/// </summary>
	const uint TutorialJob = 1001;

	// The ContactsApp scene as the host builds it when the app launches: the installer with its prefabs,
	// the main view with its two pages (detail and chat), the contact list and the chat list.
	static GameHost Open(out ContactsMainView main, out ContactListView list, Action<GameHost> before = null)
	{
		var host = TestGame.Start(before);
		ContactsMainView m = null;
		ContactListView l = null;
		// Declared null first so that the lambda can refer to itself and unsubscribe after its
		// first ContactsApp load.
		Action<Scene, LoadSceneMode> build = null;
		build = (scene, mode) =>
		{
			if (scene.name != "ContactsApp") return;
			SceneManager.sceneLoaded -= build;
			// The prefab holder is inactive, so the chat message views built under it stay
			// inactive in the hierarchy.
			var prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			var installer = prefabs.AddComponent<ContactsAppInstaller>();
			var root = new GameObject("ContactsApp");
			m = SceneBuilder.Build<ContactsMainView>(root.transform, 3);
			var group = (PageGroup)Get(m, "_pageGroup");
			// Each page is moved under the page group and its view under the page. Showing then
			// works by comparing the group's CurrentPage with a page field.
			foreach (var (page, view) in new[] { ("_contactDetailPage", "_contactDetailView"), ("_chatDetailPage", "_chatDetailView") })
			{
				var p = (Page)Get(m, page);
				p.transform.SetParent(group.transform, false);
				((Component)Get(m, view)).transform.SetParent(p.transform, false);
			}
			// The episodes list's scroll rect gets a fresh Content RectTransform child. The detail
			// test finds the episode items under scroll.content.
			var scroll = (ScrollRect)Get(Get(Get(m, "_contactDetailView"), "_episodesList"), "_scrollRect");
			scroll.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
			scroll.content.SetParent(scroll.transform, false);
			scroll.gameObject.AddComponent<ScrollRectInitialDragFilter>();
			l = SceneBuilder.Build<ContactListView>(root.transform);
			var chats = SceneBuilder.Build<ChatListView>(root.transform);
			SceneBuilder.Set(installer, "_mainView", m);
			SceneBuilder.Set(installer, "_chatDetailView", Get(m, "_chatDetailView"));
			SceneBuilder.Set(installer, "_userChatMessageView", SceneBuilder.Build<UserChatMessageView>(prefabs.transform));
			SceneBuilder.Set(installer, "_botChatMessageView", SceneBuilder.Build<BotChatMessageView>(prefabs.transform));
			SceneBuilder.Fill(installer, 1);
			// The scene is installed into the container before the three views are activated.
			host.InstallScene(installer, root);
			foreach (var c in new Component[] { m, l, chats }) c.gameObject.SetActive(true);
		};
		SceneManager.sceneLoaded += build;
		host.Resolve<LaunchAppCommand>().Execute(host.Apps["ContactsApp"], null);
		// StepUntil returns false if the scene is never built, which fails the test. The two extra
		// steps run frames before the caller's first check.
		Assert.True(host.StepUntil(() => m != null));
		host.Step(2);
		main = m;
		list = l;
		return host;
	}

	static object Get(object o, string field) => SceneBuilder.Get(o, field);
	static string Text(object view, string field) => ((TMP_Text)Get(view, field)).text;
	/// <summary>
	/// Takes the EnhancedScroller in the view's _enhancedScroller field and keeps only the active
	/// cell views of type T.
	/// </summary>
	static T[] Cells<T>(object view) => ((EnhancedScroller)Get(view, "_enhancedScroller")).ActiveCellViews.OfType<T>().ToArray();
	static Character Character(GameHost host, uint id) => host.Resolve<CharacterRepository>().GetCharacterById(id);

	// Waits for the image's download and tells the file it shows.
	static string Image(GameHost host, object view, string field)
	{
		var image = (RawImage)Get(view, field);
		Assert.True(host.StepUntil(() => image.texture != null && image.enabled), field + " was not downloaded");
		// Keeps the part of the texture name after its last '/'; for example "x/char1.png" gives
		// "char1.png". With no '/', LastIndexOf gives -1 and the whole name is kept.
		return image.texture.name.Substring(image.texture.name.LastIndexOf('/') + 1);
	}

	static bool Showing(ContactsMainView main, string page) => ((PageGroup)Get(main, "_pageGroup")).CurrentPage == (Page)Get(main, page);

	[Fact]
	public void ContactList_ListsValidCharactersFeaturedFirst_LocksRamses_TapOpensDetails_AndTheRowRefreshes()
	{
		// Completing the tutorial job before boot lets the tap on the locked row open its detail
		// page.
		using (var host = Open(out var main, out var list, h => h.Server.Player.CompletedJobs.Add(TutorialJob)))
		{
			// Morbidia is only for Belgium; the player is in the Netherlands.
			var rows = Cells<ContactListItemView>(list);
			// The rows' GameObject names, in list order, give the order of the characters. The
			// locked third row hides its name and description.
			Assert.Equal(new[] { "Vambre", "Grup", "Prince Ramses" }, rows.Select(r => r.name));
			Assert.Equal(new[] { "Vambre", "Grup", "Locked. Keep playing to unlock it." }, rows.Select(r => Text(r, "_characterName")));
			Assert.Equal(new[] { "A local hero.", "A local hero.", "" }, rows.Select(r => Text(r, "_characterDescription")));
			Assert.Equal("char_locked.png", Image(host, rows[2], "_characterImage"));

			rows[2].ShowDetailPage();
			Assert.True(host.StepUntil(() => Showing(main, "_contactDetailPage")));
			Assert.Equal("Prince Ramses", Text(Get(main, "_contactDetailView"), "_characterName"));
			// Meeting him unlocks him on the server; the content update refreshes his row.
			Assert.True(host.StepUntil(() => Text(rows[2], "_characterName") == "Prince Ramses"));
			Assert.Equal("A local hero.", Text(rows[2], "_characterDescription"));
			Assert.Equal("char3.png", Image(host, rows[2], "_characterImage"));
			Assert.Contains(host.Server.Player.Unlocks, u => u.Id == 3 && u.Type == "character");
		}
	}

	[Fact]
	public void ContactDetail_TellsTheServer_FiresViewed_AndFillsEverySection()
	{
		Character viewed = null;
		// Before boot, the first character's related_videos is replaced with the ids 401 and 501.
		using (var host = Open(out var main, out _, h => h.Server.Content("character")[0]["related_videos"] = new JArray(401, 501)))
		{
			host.Resolve<CharacterDetailsViewedSignal>().Event += c => viewed = c;
			var vambre = Character(host, 1);
			main.ShowContactDetails(vambre);
			var detail = (ContactDetailView)Get(main, "_contactDetailView");

			// The viewed signal has already fired when ShowContactDetails returns, with the very
			// same Character instance. The server's met list is updated only after steps.
			Assert.Same(vambre, viewed);
			Assert.True(host.StepUntil(() => host.Server.Player.MetCharacters.Contains(1)));
			Assert.Equal(new[] { "Vambre", "Vambre lives in Rhyboflaven.", "good", "\" Swords up! \"" },
				new[] { "_characterName", "_characterDescription", "_characterAlignment", "_characterQuote" }.Select(f => Text(detail, f)));
			Assert.True(((GameObject)Get(detail, "_quoteColumn")).activeSelf);
			Assert.Equal("char1_full.png", Image(host, detail, "_characterImage"));
			Assert.Equal("align_good.png", Image(host, detail, "_characterAlignmentImage"));

			var polaroid = ((Transform)Get(detail, "_polaroidsParent")).GetComponentsInChildren<ContactPolaroidView>().Single();
			// Adding 360, rounding and taking the remainder mod 360 turns the angle into whole
			// degrees from 0 to 359. For example, 355.6 becomes 716, which gives 356. The check
			// accepts 353 to 359 or 0 to 6.
			var tilt = Mathf.Round(((Transform)Get(polaroid, "_contentHolder")).localEulerAngles.z + 360) % 360;
			Assert.True(tilt <= 6 || tilt >= 353, "tilt " + tilt);
			Assert.Equal("polaroid1.png", Image(host, polaroid, "_image"));

			var location = Get(detail, "_mapView");
			Assert.True(((Component)location).gameObject.activeSelf);
			Assert.Equal("Castle", Text(location, "_name"));

			// Of the related videos only 401 is an episode (501 is a vlog).
			Assert.True(((GameObject)Get(detail, "_cyoaColumn")).activeSelf);
			var episode = ((ScrollRect)Get(Get(detail, "_episodesList"), "_scrollRect")).content.GetComponentsInChildren<EpisodeListItemView>().Single();
			Assert.Equal("The Beginning", Text(episode, "_titleText"));

			// Grup is unlocked, but the tutorial job is not done: his tile keeps the name blank and the locked image.
			var tile = ((Transform)Get(Get(detail, "_relatedContacts"), "_content")).GetComponentsInChildren<ContactRelatedView>().Single();
			Assert.Equal("", Text(tile, "_text"));
			Assert.Equal("char_locked.png", Image(host, tile, "_image"));
		}
	}

	[Fact]
	public void ContactDetail_WithoutQuotePolaroidsOrEpisodes_HidesThem_AndShowsRelatedNamesAfterTheTutorial()
	{
		using (var host = Open(out var main, out _, h =>
		{
			h.Server.Player.CompletedJobs.Add(TutorialJob);
			// Clears the quote of the second character in content order. The test then views
			// character 2 and expects the quote column hidden.
			h.Server.Content("character")[1]["quote"] = "";
		}))
		{
			main.ShowContactDetails(Character(host, 2));
			var detail = Get(main, "_contactDetailView");
			// All three columns are expected inactive for character 2; the column name is passed
			// as the failure message.
			foreach (var column in new[] { "_quoteColumn", "_galleryColumn", "_cyoaColumn" })
				Assert.False(((GameObject)Get(detail, column)).activeSelf, column);
			var tile = ((Transform)Get(Get(detail, "_relatedContacts"), "_content")).GetComponentsInChildren<ContactRelatedView>().Single();
			Assert.Equal("Vambre", Text(tile, "_text"));
			Assert.Equal("char1.png", Image(host, tile, "_image"));
		}
	}

	[Fact]
	public void ContactList_LeavesOutHiddenCharacters_BeforeTheTutorialJobATapOpensNothing_AndOtherCharactersUpdatesLeaveARowAlone()
	{
		// Before boot, the second character is marked hide_in_contact_list, so only two rows
		// remain.
		using (var host = Open(out var main, out var list, h => h.Server.Content("character")[1]["hide_in_contact_list"] = true))
		{
			Assert.Equal(new[] { "Vambre", "Prince Ramses" }, Cells<ContactListItemView>(list).Select(r => r.name));
			var row = Cells<ContactListItemView>(list)[1];
			// Steps five frames and checks that the detail page is still not showing, with the
			// tutorial job not completed.
			row.ShowDetailPage();
			host.Step(5);
			Assert.False(Showing(main, "_contactDetailPage"));

			// Character 3 is unlocked only in the local player state, without the server. The list
			// then reacts only to the content-updated signal.
			host.Resolve<Common.User.Player>().PlayerState.unlocks.Add(new GalnoRex.PlayerStateVO.ContentUnlock { id = 3, type = "character" });
			// An update for character 2 leaves the Ramses row unchanged. An update for 3 renames
			// it, so a row refreshes only for its own character's id.
			host.Resolve<ContentUpdatedSignal.Trigger>().Fire(2);
			Assert.NotEqual("Prince Ramses", Text(row, "_characterName"));
			host.Resolve<ContentUpdatedSignal.Trigger>().Fire(3);
			Assert.Equal("Prince Ramses", Text(row, "_characterName"));
		}
	}

	[Fact]
	public void Chat_FromTheDetailPage_SendsTypedText_ShowsBubbles_KeepsTheirHeights_AndTheChatListStartsEmpty()
	{
		using (var host = Open(out var main, out _))
		{
			main.ShowContactDetails(Character(host, 1));
			((ContactDetailView)Get(main, "_contactDetailView")).ShowChatDetailPage();
			var chat = (ChatDetailView)Get(main, "_chatDetailView");
			var conversation = (Conversation)Get(chat, "_conversation");
			Assert.True(Showing(main, "_chatDetailPage"));
			Assert.Equal("Vambre", Text(chat, "_characterName"));
			Assert.Equal("char1.png", Image(host, chat, "_characterImage"));

			var input = (TMP_InputField)Get(chat, "_inputField");
			// Sending with an empty input adds no message.
			chat.AddMessage();
			Assert.Empty(conversation.Messages);
			// A received message (true) becomes a bot bubble, and a sent message a user bubble.
			conversation.Add(new Message("Welcome!", new DateTimeOffset(2024, 5, 1, 9, 5, 0, TimeSpan.Zero), true, Message.MessageState.None));
			input.text = "Hi Vambre";
			chat.AddMessage();
			Assert.Equal("", input.text);
			var sent = conversation.Messages.Last();
			// The typed text becomes the last message, sent (not received) with state None, and
			// the input is cleared.
			Assert.Equal(("Hi Vambre", false, Message.MessageState.None), (sent.Text, sent.IsRecievedMessage, sent.State));

			// Waits until every message has a cell size of 80, and then three more frames, before
			// it reads the cells.
			Assert.True(host.StepUntil(() => conversation.Messages.All(msg => msg.CellSize == 80f)));
			host.Step(3);
			var bot = Cells<BotChatMessageView>(chat).Single();
			var user = Cells<UserChatMessageView>(chat).Single();
			Assert.Equal(("Welcome!", "09:05"), (Text(bot, "ChatMessageText"), Text(bot, "SendTimeText")));
			// The sent message's time comes from the message, so the expected text is formatted
			// from it in the same HH:mm form.
			Assert.Equal(("Hi Vambre", $"{sent.Time:HH:mm}"), (Text(user, "ChatMessageText"), Text(user, "SendTimeText")));
			Assert.False(((GameObject)Get(user, "CheckMark")).activeSelf);

			// The same character's chat is kept; a delivered message shows the mark.
			conversation.Add(new Message("Seen", DateTimeOffset.Now, false, Message.MessageState.Delivered));
			// Opening the chat for the same character again keeps the conversation, so the
			// delivered message added before it shows its check mark in the last user cell.
			main.ShowChatDetails(Character(host, 1));
			host.Step(3);
			Assert.True(((GameObject)Get(Cells<UserChatMessageView>(chat).Last(), "CheckMark")).activeSelf);

			// The chat list sits beside the main view under the scene root, and it has no active
			// cells.
			Assert.Empty(Cells<EnhancedScrollerCellView>(main.transform.parent.GetComponentInChildren<ChatListView>()));
		}
	}
}
