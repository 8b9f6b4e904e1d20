// Stand-in for the Facebook SDK (Facebook.Unity): a local sign-in and Graph stand-in. A local test user
// logs in; FB.API keeps posted scores and answers the leaderboard and sharing requests as Graph JSON;
// Canvas.Pay answers unpaid unless a test sets Canvas.TestPaid.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    internal class Result : ILoginResult, IGraphResult, IPayResult, IAppInviteResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }

        internal static AccessToken Grant(IEnumerable<string> permissions)
        {
            // Every permission asked for is granted at once and added to those already held, with
            // no login dialog. In the SDK the user may decline some of them.
            IEnumerable<string> granted = CurrentAccessToken == null ? permissions : CurrentAccessToken.Permissions.Union(permissions);
            CurrentAccessToken = new AccessToken { UserId = FB.TestUserId, Permissions = granted.Distinct().ToList() };
            return CurrentAccessToken;
        }
    }

    public sealed class FB
    {
        /// <summary>
        /// The local user who logs in; a test may set another.
        /// </summary>
        public static string TestUserId = "10001";
        public static string TestUserName = "Player";

        private static readonly Dictionary<string, Dictionary<string, object>> _scores = new Dictionary<string, Dictionary<string, object>>();
        private static int _lastId;

        public static string AppId
        {
            // This stub gives a fixed id. The SDK gives the app id taken from the project's
            // Facebook settings.
            get { return "100000000000001"; }
        }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// For tests: not initialized, nobody logged in, no kept scores, billing unpaid.
        /// </summary>
        public static void TestReset()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            _scores.Clear();
            Canvas.TestPaid = false;
        }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// This stub has an empty body. The SDK logs an app activation event here.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken token = AccessToken.Grant(permissions ?? new string[0]);
            if (callback != null)
            {
                callback(new Result { AccessToken = token });
            }
        }

        /// <summary>
        /// POST "/me/scores" keeps the user's score; GET "/{AppId}/scores" lists the kept scores; a POST
        /// to "me/objects/…" or to an action "/me/…:…" answers a new id. Anything else answers an error.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string path = query.Split('?')[0].Trim('/');
            object answer = null;
            if (method == HttpMethod.POST && path == "me/scores" && IsLoggedIn)
            {
                var user = new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId }, { "name", TestUserName } };
                _scores[AccessToken.CurrentAccessToken.UserId] = new Dictionary<string, object> { { "score", long.Parse(formData["score"]) }, { "user", user } };
                answer = new Dictionary<string, object> { { "success", true } };
            }
            else if (method == HttpMethod.GET && path == AppId + "/scores")
            {
                answer = new Dictionary<string, object> { { "data", _scores.Values.Cast<object>().ToList() } };
            }
            else if (method == HttpMethod.POST && (path.StartsWith("me/objects/") || (path.StartsWith("me/") && path.Contains(":"))))
            {
                answer = new Dictionary<string, object> { { "id", (++_lastId).ToString() } };
            }
            if (callback != null)
            {
                callback(answer == null ? new Result { Error = "Unsupported request: " + query } : new Result { RawResult = Json.Serialize(answer) });
            }
        }

        public static class Canvas
        {
            /// <summary>
            /// Billing: a payment succeeds only while a test has set this.
            /// </summary>
            public static bool TestPaid;

            /// <summary>
            /// Every argument but the callback is ignored, and no payment dialog is shown as it
            /// would be in the SDK.
            /// </summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                if (callback != null)
                {
                    callback(new Result { Cancelled = !TestPaid });
                }
            }
        }

        public static class Mobile
        {
            /// <summary>
            /// The app link of the last invite.
            /// </summary>
            public static Uri LastInvite;

            /// <summary>
            /// No invite dialog is shown, and the preview image is ignored. The callback always
            /// gets a result with no error and no cancel.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                LastInvite = appLinkUrl;
                if (callback != null)
                {
                    callback(new Result());
                }
            }
        }
    }
}
