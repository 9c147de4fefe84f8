using System.Text.RegularExpressions;
using CalvaVan.Utils;
using Common;
using Common.User;
using GalnoRex.Signals;
using RSG;
using UnityEngine.SceneManagement;

namespace GalnoRex
{
    /// <summary>
    /// Signs the player in. With the token of an earlier session it signs in at once; otherwise
    /// the login scene shows and Login waits until its pages sign in or register. The session token
    /// is kept on the device.
    /// </summary>
    public class LoginController
    {
        private const string StoredLoginFile = "login.json";

        private static readonly Regex EmailRule = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        private readonly BackendService _backendService;
        private readonly BackendSettings _settings;
        private readonly SceneLoader _sceneLoader;
        private readonly ProfileManager _profileManager;
        private readonly Player _player;
        private readonly CooldownController _cooldownController;
        private readonly LoggedInSignal.Trigger _loggedInTrigger;
        private readonly LoggedOutSignal.Trigger _loggedOutTrigger;
        private Promise _loginPromise;

        public LoginController(BackendService backendService, BackendSettings settings, SceneLoader sceneLoader,
            ProfileManager profileManager, Player player, CooldownController cooldownController,
            LoggedInSignal.Trigger loggedInTrigger, LoggedOutSignal.Trigger loggedOutTrigger)
        {
            _backendService = backendService;
            _settings = settings;
            _sceneLoader = sceneLoader;
            _profileManager = profileManager;
            _player = player;
            _cooldownController = cooldownController;
            _loggedInTrigger = loggedInTrigger;
            _loggedOutTrigger = loggedOutTrigger;
        }

        public class StoredLogin
        {
            public string userName;
            public string token;
        }

        /// <summary>
        /// Resolves once the player is signed in. A stored session the server refuses falls back
        /// to the login scene.
        /// </summary>
        public IPromise Login()
        {
            if (_loginPromise == null) _loginPromise = new Promise();
            var promise = _loginPromise;

            var stored = _profileManager.ReadFromDevice<StoredLogin>(StoredLoginFile);
            if (stored != null && stored.token != null)
            {
                _backendService.Login(stored.userName, null, stored.token)
                    .Then(answer => SignedIn(answer))
                    .Catch(e => ShowLoginScene())
                    .Done();
            }
            else
            {
                ShowLoginScene().Done();
            }
            return promise;
        }

        public IPromise SignIn(string userName, string password)
        {
            return _backendService.Login(userName, password, null).Then(answer => SignedIn(answer));
        }

        public IPromise Register(string email, string userName, string password)
        {
            return _backendService.Register(email, userName, password).Then(answer => SignedIn(answer));
        }

        /// <summary>
        /// forgetLogin also drops the stored session, so the next Login asks again.
        /// </summary>
        public void Logout(bool forgetLogin)
        {
            _loginPromise = null;
            _backendService.SessionToken = null;
            _player.PlayerState = new PlayerStateVO();
            _cooldownController.Clear();
            if (forgetLogin) _profileManager.WriteToDevice(new StoredLogin(), StoredLoginFile);
            _loggedOutTrigger.Fire();
        }

        /// <summary>
        /// Loads the login scene on top of the others, unless it is loaded already.
        /// </summary>
        public IPromise ShowLoginScene()
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                if (SceneManager.GetSceneAt(i).name == _settings.LoginScene) return Promise.Resolved();
            }
            return _sceneLoader.LoadScene(_settings.LoginScene, LoadSceneMode.Additive);
        }

        public bool IsValidEmail(string email) { return email != null && EmailRule.IsMatch(email); }
        public bool IsValidUserName(string userName) { return userName != null && userName.Length >= 6; }
        public bool IsValidToken(string token) { return !string.IsNullOrEmpty(token); }

        private IPromise SignedIn(LoginResponseVO answer)
        {
            _profileManager.WriteToDevice(new StoredLogin { userName = answer.player.userName, token = answer.token }, StoredLoginFile);
            _player.PlayerState = answer.player;
            _cooldownController.Clear();
            foreach (var cooldown in answer.player.cooldowns) _cooldownController.SetCooldown(cooldown.id, cooldown.duration);
            _loggedInTrigger.Fire();

            var promise = _loginPromise;
            _loginPromise = null;
            if (promise != null) promise.Resolve();
            return Promise.Resolved();
        }
    }
}
