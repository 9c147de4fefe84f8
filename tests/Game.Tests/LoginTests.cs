/*
 * Tests the login flow and the login UI parts: booting into the login scene, signing in, and the
 * field validators, username check, error page and yes/no window. Make builds an inactive
 * GameObject with the given components, lets the caller set fields, injects it from the host's
 * container and only then activates it, so its enable logic sees both. Submit gives a validator a
 * new button as its only selectable, and the tests read that button's interactable flag. Every
 * test except the first uses TestGame.Start.
 */
using System;
using CalvaVan.UI;
using Common.Login;
using Common.Signals;
using Dalton.Response;
using Dalton.Signals;
using GalnoRex;
using GalnoRex.Signals;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoginTests
{
	/// <summary>An inactive object with the components in order, fields set, injected, then enabled.</summary>
	static GameObject Make(GameHost host, Action<GameObject> setUp, params Type[] components)
	{
		var go = new GameObject("field", typeof(RectTransform));
		// Components added while the object is inactive do not run Awake or OnEnable until setUp
		// and injection are done.
		go.SetActive(false);
		foreach (var type in components) go.AddComponent(type);
		setUp(go);
		host.Container.InjectGameObject(go);
		go.SetActive(true);
		return go;
	}

	static Button Submit(Component validator)
	{
		var button = new GameObject("submit").AddComponent<Button>();
		// The validator's _selectables becomes this one button, replacing any earlier list.
		SceneBuilder.Set(validator, "_selectables", new Selectable[] { button });
		return button;
	}

	[Fact]
	public void Start_WaitsForTheTerms_LoginSignsIn_AndAfterARefreshSignsInAgainWithoutTheLoginPage()
	{
		// A bare GameHost, unlike TestGame.Start, boots without a signed-in player; the scene hook
		// is added before Boot so the first login scene load is caught.
		using (var host = new GameHost())
		{
			int loginScenes = 0, loggedIn = 0, loggedOut = 0;
			Zenject.DiContainer login = null;
			bool started = false;
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name != GameHost.LoginScene) return;
				loginScenes++;
				login = host.InstallScene(SceneBuilder.Build<LoginInstaller>(null, 1));
			};
			host.Boot(() =>
			{
				// Subscribing inside Boot's callback catches signals fired during startup.
				host.Resolve<LoggedInSignal>().Event += () => loggedIn++;
				host.Resolve<LoggedOutSignal>().Event += () => loggedOut++;
				host.Resolve<AppDidStartSignal>().Event += () => started = true;
			});
			Assert.True(host.StepUntil(() => loginScenes == 1));
			Assert.NotNull(login.Resolve<LoginMainView>());
			// Thirty frames with the terms not yet accepted must not start the app.
			host.Step(30);
			Assert.False(started);

			host.Resolve<TermsAndPrivacyController>().Accept();
			host.Step(10);
			// Accepting the terms alone does not sign in.
			Assert.Equal(0, loggedIn);
			host.Resolve<LoginController>().SignIn(TestGame.UserName, TestGame.Password).Done();
			Assert.True(host.StepUntil(() => loggedIn == 1));
			Assert.True(host.StepUntil(() => started));

			started = false;
			host.Resolve<AppController>().Refresh();
			Assert.True(host.StepUntil(() => started));
			// Refresh logs out and signs in again (two sign-ins, one logout) without loading the
			// login scene a second time.
			Assert.Equal(1, loggedOut);
			Assert.Equal(2, loggedIn);
			Assert.Equal(1, loginScenes);
		}
	}

	[Fact]
	public void SignIn_WithAWrongPassword_IsRefusedWithTheServersError()
	{
		using (var host = TestGame.Start())
		{
			Exception refused = null;
			// The rejection reaches Catch carrying the server's message.
			host.Resolve<LoginController>().SignIn("player1", "wrong").Catch(e => refused = e);
			Assert.True(host.StepUntil(() => refused != null));
			Assert.Equal("Wrong password", refused.Message);
		}
	}

	[Fact]
	public void Validators_MakeTheirButtonsInteractableOnlyWhileTheFieldIsValid()
	{
		using (var host = TestGame.Start())
		{
			// Each pair holds a value that passes and one that fails, e.g. "player" (6 characters)
			// passes and "short" (5) fails.
			var cases = new (Type validator, string valid, string invalid)[]
			{
				(typeof(EmailValidator), "player1@example.com", "player1"),
				(typeof(UsernameValidator), "player", "short"),
				(typeof(PasswordTokenValidator), "A", ""),
			};
			foreach (var (type, valid, invalid) in cases)
			{
				Button button = null;
				var field = Make(host, go => button = Submit(go.GetComponent(type)), typeof(TMP_InputField), type).GetComponent<TMP_InputField>();
				// The field starts empty, which no validator here accepts.
				Assert.False(button.interactable);
				field.text = valid;
				Assert.True(button.interactable, valid);
				field.text = invalid;
				Assert.False(button.interactable, invalid);
				field.gameObject.SetActive(false);
				((TMP_InputFieldValidator)field.GetComponent(type)).ValueOnEnable = () => valid;
				field.gameObject.SetActive(true);
				Assert.True(button.interactable);
			}

			Button passwordButton = null;
			var password = Make(host, go => passwordButton = Submit(go.GetComponent<PasswordInputValidator>()),
				typeof(TMP_InputField), typeof(PasswordInput), typeof(PasswordInputValidator)).GetComponent<TMP_InputField>();
			Assert.False(passwordButton.interactable);
			// "secret1" (7 characters) passes and "short" (5) fails.
			password.text = "secret1";
			Assert.True(passwordButton.interactable);
			password.text = "short";
			Assert.False(passwordButton.interactable);

			Button confirmButton = null;
			// The button is switched off in setUp, and enabling a ConfirmValidator makes it
			// interactable again; there is no input field here.
			Make(host, go => { confirmButton = Submit(go.GetComponent<ConfirmValidator>()); confirmButton.interactable = false; }, typeof(ConfirmValidator));
			Assert.True(confirmButton.interactable);
		}
	}

	[Fact]
	public void UsernameField_ShowsTheTooShortError_HidesItOnEdit_AndApprovesALongEnoughName()
	{
		using (var host = TestGame.Start())
		{
			var handler = SceneBuilder.Build<UsernameInputHandler>();
			var errorObject = (GameObject)SceneBuilder.Get(handler, "_errorObject");
			var errorText = new GameObject("text").AddComponent<TextMeshProUGUI>();
			// The error text is placed under the error object so the handler's message has a text
			// component to land in.
			errorText.transform.SetParent(errorObject.transform, false);
			var outline = (Image)SceneBuilder.Get(handler, "_outlineImage");
			var field = (TMP_InputField)SceneBuilder.Get(handler, "_usernameText");
			int approved = 0;
			handler.OnApproved.AddListener(() => approved++);
			handler.gameObject.SetActive(true);
			host.Step();
			// The outline's colour is captured after the first frame, as the value ValueChange
			// must restore.
			var normal = outline.color;

			field.text = "abc";
			// "abc" is 3 characters, below the 6-character minimum in the message.
			Assert.False(handler.CheckUsername());
			Assert.True(errorObject.activeSelf);
			Assert.Equal("Username needs to be at least 6 characters long", errorText.text);
			Assert.Equal(Color.red, outline.color);
			handler.ValueChange();
			Assert.False(errorObject.activeSelf);
			Assert.Equal(normal, outline.color);
			field.text = "player1";
			Assert.True(handler.CheckUsername());
			// OnApproved fires once, only for the name that passes.
			Assert.Equal(1, approved);
		}
	}

	[Fact]
	public void ErrorPage_ShowsBackendNetworkAndGenericErrors_AndTryAgainGoesBackOrRunsTheActionSet()
	{
		using (var host = TestGame.Start())
		{
			var controller = SceneBuilder.Build<ErrorPageController>(null, 1);
			var group = controller.GetComponent<PageGroup>();
			var start = new GameObject("start").AddComponent<Page>();
			start.transform.SetParent(group.transform, false);
			// The extra start page is what try-again goes back to when no action is set.
			SceneBuilder.Set(group, "_startPage", start);
			host.Container.InjectGameObject(controller.gameObject);
			controller.gameObject.SetActive(true);
			var errorPage = (Page)SceneBuilder.Get(controller, "_errorPage");
			var text = (TMP_Text)SceneBuilder.Get(controller, "_errorMessageText");
			var tryAgain = (Button)SceneBuilder.Get(controller, "_errorTryAgainButton");

			// A backend error shows its message and switches the group to the error page.
			host.Resolve<BackendErrorSignal.Trigger>().Fire(new ErrorResponseVO { message = "Not enough credits" }, "", null);
			Assert.Equal("Not enough credits", text.text);
			Assert.Same(errorPage, group.CurrentPage);
			tryAgain.onClick.Invoke();
			Assert.Same(start, group.CurrentPage);

			host.Resolve<NetworkErrorSignal.Trigger>().Fire("No connection to the server", "", null);
			Assert.Equal("No connection to the server", text.text);
			var generic = host.Resolve<GenericErrorSignal.Trigger>();
			// A known error key is shown as its own text; an unknown key falls back to the
			// server's message.
			generic.Fire(new ErrorVO.Error { error = "generic_description_content_locked", message = "locked" });
			Assert.Equal("Locked. Keep playing to unlock it.", text.text);
			generic.Fire(new ErrorVO.Error { error = "no_such_key", message = "Server says no" });
			Assert.Equal("Server says no", text.text);

			bool retried = false;
			controller.SetTryAgainAction(() => retried = true);
			tryAgain.onClick.Invoke();
			Assert.True(retried);
			// Once an action is set, try-again runs it and the error page stays current.
			Assert.Same(errorPage, group.CurrentPage);
		}
	}

	[Fact]
	public void YesNoWindow_ShowsItsTexts_YesRunsTheAction_EitherButtonTweensOutAndDestroys()
	{
		using (var host = TestGame.Start())
		{
			var prefabs = new GameObject("prefabs");
			// The prefab sits under an inactive holder so the template itself does not run as a
			// live window.
			prefabs.SetActive(false);
			var prefab = SceneBuilder.Build<UI.ModalYesNoWindow>(prefabs.transform);
			host.Container.BindFactory<Transform, UI.ModalYesNoWindow.Params, UI.ModalYesNoWindow, UI.ModalYesNoWindow.Factory>().FromPrefab(prefab.gameObject);
			var parent = new GameObject("canvas", typeof(RectTransform)).transform;
			int accepted = 0;
			var window = host.Resolve<UI.ModalYesNoWindow.Factory>()
				.Create(parent, new UI.ModalYesNoWindow.Params("Stop?", "Stop the job?", "Yes", "No", () => accepted++));
			string Text(string field) => ((TMP_Text)SceneBuilder.Get(window, field)).text;
			Assert.Equal(new[] { "Stop?", "Stop the job?", "Yes", "No" },
				new[] { Text("_headerText"), Text("_descriptionText"), Text("_yesButtonLabel"), Text("_noButtonLabel") });
			Assert.Same(parent, window.transform.parent);

			((Button)SceneBuilder.Get(window, "_yesButton")).onClick.Invoke();
			Assert.Equal(1, accepted);
			host.Step(5);
			// The yes button runs the action at once; the window still exists 5 frames later and
			// is destroyed within 35.
			Assert.True(window);
			host.Step(30);
			Assert.False(window);

			var other = host.Resolve<UI.ModalYesNoWindow.Factory>()
				.Create(parent, new UI.ModalYesNoWindow.Params("Stop?", "Stop the job?", "Yes", "No", () => accepted++));
			((Button)SceneBuilder.Get(other, "_noButton")).onClick.Invoke();
			host.Step(35);
			Assert.False(other);
			// The no button also destroys the window but does not run the action, so the count
			// stays 1.
			Assert.Equal(1, accepted);
		}
	}
}
