/*
 * Each call builds a RestRequest and adds the bearer token when one is set. It then starts a
 * coroutine that polls the asynchronous send once per frame until it finishes, and settles the
 * promise from there. Send's onAnswer hook acts on a successful answer before the promise
 * resolves: it caches the config, stores the login token, or applies a command's events. Answers
 * are deserialized from JSON into the requested type, except string, which receives the raw body.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Common;
using GalnoRex.Content;
using GalnoRex.Signals;
using Newtonsoft.Json;
using RestSharp;
using RSG;

namespace GalnoRex
{
    /// <summary>
    /// Client of the game's server. Each call sends its request without blocking the frame and
    /// handles the answer on the main thread on a later frame, in a coroutine. Command answers are
    /// events, applied by BackendEventResponseHandler before the promise resolves. A failed
    /// connection fires NetworkErrorSignal, an error answer fires BackendErrorSignal; both reject.
    /// </summary>
    public class BackendService
    {
        private readonly BackendSettings _settings;
        private readonly BackendEventResponseHandler _eventResponseHandler;
        private readonly NetworkErrorSignal.Trigger _networkErrorTrigger;
        private readonly BackendErrorSignal.Trigger _backendErrorTrigger;
        private readonly ICoroutineProvider _coroutineProvider;
        /// <summary>
        /// Null until the first config answer arrives; it is set inside that answer's hook.
        /// </summary>
        private BackendConfigVO _config;

        public BackendService(BackendSettings settings, BackendEventResponseHandler eventResponseHandler,
            NetworkErrorSignal.Trigger networkErrorTrigger, BackendErrorSignal.Trigger backendErrorTrigger, ICoroutineProvider coroutineProvider)
        {
            _settings = settings;
            _eventResponseHandler = eventResponseHandler;
            _networkErrorTrigger = networkErrorTrigger;
            _backendErrorTrigger = backendErrorTrigger;
            _coroutineProvider = coroutineProvider;
        }

        /// <summary>
        /// Sent as a bearer token with every request once a login has set it.
        /// </summary>
        public string SessionToken { get; set; }

        public IPromise Initialize()
        {
            // Resolves once the config has been fetched; the config itself is not passed on.
            return GetBackendConfig().Then(config => Promise.Resolved());
        }

        /// <summary>
        /// Fetched once; later calls answer from the first result.
        /// </summary>
        public IPromise<BackendConfigVO> GetBackendConfig()
        {
            // Until the first answer has set _config, every call sends a request of its own.
            if (_config != null)
            {
                var cached = new Promise<BackendConfigVO>();
                cached.Resolve(_config);
                return cached;
            }
            // The hook stores the config and returns null, so the promise resolves with it.
            return Send<BackendConfigVO>(new RestRequest("config", Method.GET), config => { _config = config; return null; });
        }

        /// <summary>
        /// The raw JSON array of one content type's items.
        /// </summary>
        public IPromise<string> GetContent(ContentType contentType)
        {
            // The enum's name forms the path, e.g. ContentType.episode requests "content/episode".
            return Send<string>(new RestRequest("content/" + contentType, Method.GET));
        }

        /// <summary>
        /// Signs in with a password, or with the token of an earlier session.
        /// </summary>
        public IPromise<LoginResponseVO> Login(string userName, string password, string token)
        {
            // The anonymous object's property names become the JSON keys; StartSession then stores
            // the returned token for later requests.
            return Send<LoginResponseVO>(Post("login", new { userName, password, token }), StartSession);
        }

        public IPromise<LoginResponseVO> Register(string email, string userName, string password)
        {
            return Send<LoginResponseVO>(Post("register", new { email, userName, password }), StartSession);
        }

        /// <summary>
        /// Each command posts its parameters as a JSON object keyed by parameter name, e.g.
        /// JobCompleteTask(5, 2) posts {"jobId":5,"task":2} to "command/" plus the command name.
        /// </summary>
        public IPromise<EventsResponseVO> BuySword(uint swordId, int amount) { return SendCommand(Commands.BuySword, new { swordId, amount }); }
        public IPromise<EventsResponseVO> BuyRewardCollection(uint rewardCollectionId, int level) { return SendCommand(Commands.BuyRewardCollection, new { rewardCollectionId, level }); }
        public IPromise<EventsResponseVO> BuyRewardCollectionUpgrade(uint rewardCollectionUpgradeId) { return SendCommand(Commands.BuyRewardCollectionUpgrade, new { rewardCollectionUpgradeId }); }
        public IPromise<EventsResponseVO> CharacterMeet(uint characterId) { return SendCommand(Commands.CharacterMeet, new { characterId }); }
        public IPromise<EventsResponseVO> GetCreditsFromAd(int amount) { return SendCommand(Commands.GetCreditsFromAd, new { amount }); }
        public IPromise<EventsResponseVO> GetSwordFromAd(uint swordId) { return SendCommand(Commands.GetSwordFromAd, new { swordId }); }
        public IPromise<EventsResponseVO> UnlockTrophy(uint trophyId) { return SendCommand(Commands.UnlockTrophy, new { trophyId }); }
        public IPromise<EventsResponseVO> JobStart(uint jobId) { return SendCommand(Commands.JobStart, new { jobId }); }
        public IPromise<EventsResponseVO> JobStop(uint jobId) { return SendCommand(Commands.JobStop, new { jobId }); }
        public IPromise<EventsResponseVO> JobComplete(uint jobId) { return SendCommand(Commands.JobComplete, new { jobId }); }
        public IPromise<EventsResponseVO> JobCompleteTask(uint jobId, int task) { return SendCommand(Commands.JobCompleteTask, new { jobId, task }); }

        /// <summary>
        /// Posts a command named as in GalnoRex.Commands. An answer with a cooldown error is handled
        /// like the others, then rejects.
        /// </summary>
        public IPromise<EventsResponseVO> SendCommand(string command, object body)
        {
            return Send<EventsResponseVO>(Post("command/" + command, body), answer =>
            {
                // Events are applied, and their signals fired, before the promise settles, so the
                // caller's handlers see the updated player state even when the promise then
                // rejects.
                _eventResponseHandler.HandleEvents(answer.events);
                // A cooldownError among the events turns the successful answer into a rejection
                // that names the command.
                return answer.events.Any(e => e.name == BackendEventResponseHandler.CooldownErrorEvent)
                    ? new Exception(command + " is cooling down")
                    : null;
            });
        }

        private Exception StartSession(LoginResponseVO answer)
        {
            // A null token in the answer clears the session, so later requests go out without the
            // Authorization header.
            SessionToken = answer.token;
            return null;
        }

        private static RestRequest Post(string resource, object body)
        {
            var request = new RestRequest(resource, Method.POST);
            // The body goes out as one JSON string with content type application/json.
            request.AddParameter("application/json", JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            return request;
        }

        /// <summary>
        /// onAnswer sees a successful answer first and may return an exception to reject with.
        /// </summary>
        private IPromise<T> Send<T>(RestRequest request, Func<T, Exception> onAnswer = null)
        {
            var promise = new Promise<T>();
            // The header is added at send time, so a token stored by a login reaches every request
            // sent after it.
            if (SessionToken != null) request.AddHeader("Authorization", "Bearer " + SessionToken);
            // A new RestClient is built for each request from the configured base URL.
            _coroutineProvider.StartCoroutine(Answer(new RestClient(_settings.BaseUrl).ExecuteAsync(request), promise, onAnswer));
            return promise;
        }

        private IEnumerator Answer<T>(Task<IRestResponse> sending, Promise<T> promise, Func<T, Exception> onAnswer)
        {
            // The loop yields at least once, so the promise never settles within the frame that
            // sent the request, then keeps waiting one frame at a time.
            do yield return null; while (!sending.IsCompleted);
            IRestResponse response = sending.Result;

            // Any status other than Completed means no HTTP answer arrived, such as a timeout or a
            // lost connection. HTTP error codes still count as Completed and go to the next
            // branch.
            if (response.ResponseStatus != ResponseStatus.Completed)
            {
                var message = response.ErrorMessage ?? "No connection to the server";
                _networkErrorTrigger.Fire(message, response.ErrorException != null ? response.ErrorException.ToString() : message, response);
                promise.Reject(new Exception(message));
            }
            else if (!response.IsSuccessful)
            {
                var error = ParseError(response);
                _backendErrorTrigger.Fire(error, response.Content, response);
                promise.Reject(new Exception(error.message));
            }
            else
            {
                // When T is string the body is handed over untouched; any other T is deserialized
                // from JSON.
                var answer = typeof(T) == typeof(string) ? (T)(object)response.Content : JsonConvert.DeserializeObject<T>(response.Content);
                // A non-null exception from the hook rejects the promise instead of resolving it.
                var failure = onAnswer != null ? onAnswer(answer) : null;
                if (failure != null) promise.Reject(failure);
                else promise.Resolve(answer);
            }
        }

        private static ErrorResponseVO ParseError(IRestResponse response)
        {
            try
            {
                var error = JsonConvert.DeserializeObject<ErrorResponseVO>(response.Content);
                // An error body without a message falls through to the status-based message.
                if (error != null && error.message != null) return error;
            }
            catch (JsonException)
            {
            }
            // A body that does not parse as ErrorResponseVO gives the status code and description,
            // e.g. "503 Service Unavailable".
            return new ErrorResponseVO { message = (int)response.StatusCode + " " + response.StatusDescription };
        }
    }
}
