/*
 * Wraps the Facebook Unity SDK behind static helpers for initialization, login, permissions,
 * leaderboard scores, Open Graph sharing, canvas payments and app invites. Most entry points check
 * login state first and, when logged out, call Login with a callback that retries the same request
 * once login succeeds. SettingsManager.IsFBConnected is the shared state: it is set after a
 * successful login and read during Init to log in again automatically. Graph responses are handled
 * in SDK callbacks, so results reach callers only through the delegates they pass in.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using Facebook.Unity;
using SimpleJSON;

public static class FBManager
{
    private const string constScope = "user_friends,publish_actions";
    /// <summary>
    /// Prefixes the custom Open Graph object type and action paths posted by PublishLevelCompleted.
    /// </summary>
    private const string APP_NAME = "rubeslab";

    /// <summary>
    /// Raised from the SDK init callback after ActivateApp, so subscribers can assume
    /// FB.IsInitialized is true.
    /// </summary>
    public static System.Action OnInit;

    private static InitDelegate nd;

    public static bool IsFirstLaunch { get; set; }

    public static bool IsLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }

    public static bool IsInitialized
    {
        get { return FB.IsInitialized; }
    }

    #region Requests

    public static void Init()
    {
        FB.Init(() =>
        {
            // Auto-login runs only for users who connected before, and never in the editor.
            if (SettingsManager.IsFBConnected && !UnityEngine.Application.isEditor)
            {
                Login();
            }

            FB.ActivateApp();

            if (OnInit != null)
                OnInit();
        });
    }

    /// <summary>
    /// Does nothing when already logged in, and in that case the callback is never invoked. On a
    /// cancelled or failed login the callback is also skipped, so callers that retry through it
    /// stop after one attempt.
    /// </summary>
    public static void Login(System.Action callback = null)
    {
        if (!IsLoggedIn)
        {
            List<string> permissions = new List<string>();
            permissions.Add("public_profile");
            permissions.Add("email");
            permissions.Add("user_friends");
            permissions.Add("user_games_activity");
            FB.LogInWithReadPermissions(permissions, (r) =>
            {
                if (!r.Cancelled && string.IsNullOrEmpty(r.Error))
                {
                    // Recording the connection makes the next Init log in automatically.
                    if (!SettingsManager.IsFBConnected)
                        SettingsManager.IsFBConnected = true;


                    if (callback != null)
                        callback();
                }
            });
        }
    }

    /// <summary>
    /// Scans the current access token's granted permissions for publish_actions, and returns false
    /// whenever nobody is logged in.
    /// </summary>
    public static bool HasPublishPermissions()
    {
        if (FB.IsLoggedIn)
        {
            var permissions = AccessToken.CurrentAccessToken.Permissions;
            foreach (string perm in permissions)
            {
                if ("publish_actions".Equals(perm))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Runs the action at once if publishing is already granted. Otherwise it requests the
    /// permission and checks again in the result callback, so the action is dropped if the user
    /// declines.
    /// </summary>
    private static void WithPublishPermissions(System.Action action)
    {
        if (HasPublishPermissions())
        {
            action();
            return;
        }

        List<string> permissions = new List<string>();
        permissions.Add("publish_actions");
        FB.LogInWithPublishPermissions(permissions, (result) =>
        {
            if (HasPublishPermissions())
            {
                action();
            }

        });
    }

    /// <summary>
    /// Posts the score only when logged in and passes no callback, so both a logged-out call and a
    /// failed request are silently ignored.
    /// </summary>
    public static void PublishScores(int score)
    {

        if (IsLoggedIn)
        {
            var scoreData = new Dictionary<string, string>
            {
                {"score", score.ToString()}
            };
            FB.API("/me/scores", HttpMethod.POST, null, scoreData);
        }


    }

    /// <summary>
    /// When logged out, it logs in and calls itself again. On success it hands the callback a
    /// ranked list that always has at least ten entries.
    /// </summary>
    public static void FillScores(System.Action<List<PlayerInfo>> onFillScores)
    {
        if (!IsLoggedIn)
        {
            Login(() =>
            {
                if (IsLoggedIn)
                {
                    FillScores(onFillScores);
                }
            });
            return;
        }

        FB.API(string.Format("/{0}/scores?fields=user,score", FB.AppId), HttpMethod.GET, (scoreResult) =>
        {
            JSONNode rows = JSON.Parse(scoreResult.RawResult);
            // Each row of the app's score list becomes a PlayerInfo, and IsMe marks the row whose
            // user id matches the current token.
            List<PlayerInfo> scoreList = rows["data"].Children.Select(item => new PlayerInfo
            {
                Scores = item["score"].AsInt,
                AvatarUri =
                    string.Format("http://graph.facebook.com/{0}/picture?width=135&height=135", item["user"]["id"].Value),
                FullName = item["user"]["name"].Value,
                IsMe = item["user"]["id"].Value == AccessToken.CurrentAccessToken.UserId
            }).ToList();

            // Keeps the highest 100 scores, ordered best first.
            scoreList = scoreList.OrderByDescending(o => o.Scores).Take(100).ToList();
            int ratingPos = 0;
            // Ranks start at 1 in sorted order, so tied scores still get distinct positions.
            scoreList.ForEach(info =>
            {
                ratingPos++;
                info.RatingPosition = ratingPos;
            });

            // Pads short lists with invite placeholders that continue the ranking. For example, 3
            // real scores add 7 empty rows ranked 4 to 10.
            int minEmptySelf = 10;
            if (scoreList.Count < minEmptySelf)
            {
                for (int i = minEmptySelf - scoreList.Count; i != 0; i--)
                {
                    ratingPos++;
                    scoreList.Add(new PlayerInfo
                    {
                        IsEmpty = true,
                        RatingPosition = ratingPos,
                        FullName = "-= INVITE FRIEND =-"
                    });
                }
            }
            onFillScores(scoreList);
        });
    }

    #endregion
    // It the user completed the task, we want explicitly share this result with their friends.
    // FB delegate: http://developers.facebook.com/docs/games/opengraph/actions/#explicit
    public static void PostLevelCompleted(LevelInfoItem level, System.Action<string> callback)
    {
        // When initialized and logged in, it publishes, requesting the permission first if needed.
        // Otherwise it logs in and retries this method from the login callback.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            if (HasPublishPermissions())
            {
                PublishLevelCompleted(level, callback);
            }
            else
            {
                WithPublishPermissions(() => PublishLevelCompleted(level, callback));
            }
         }
        else
        {
            Login(() => PostLevelCompleted(level, callback));
        }
    }

    /// <summary>
    /// Makes two Graph calls in sequence: it creates a level object, then posts a complete action
    /// that references the new object's id. The callback runs only if the first call returned an
    /// id.
    /// </summary>
    private static void PublishLevelCompleted(LevelInfoItem levelData, System.Action<string> callback = null)
    {
        if (!FB.IsInitialized)
            return;

        // The title is formatted with the level number. The description takes stars, scores and
        // level number as arguments 0, 1 and 2.
        var objectData = new Dictionary<string, string>
            {
                { "og:url", " https://apps.facebook.com/rubeslab" },
                { "og:title", string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("FBShareTitle"), levelData.LevelNumber) },
                { "og:description", string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("FBShareDescription"), levelData.StarsCount, levelData.Scores, levelData.LevelNumber) },
                { "og:image", "http://studio.example/staticimages/512.png" },
                { "og:type", "rubeslab:level" },
                { "fb:app_id", FB.AppId }
            };

        // The Graph endpoint expects the object's properties as one JSON string under the "object"
        // key.
        var newObjectDict = new Dictionary<string, string>
            {
                { "object", Json.Serialize(objectData) }
            };

        // create an object of that type
        FB.API("me/objects/" + APP_NAME + ":level", HttpMethod.POST, levelResult =>
        {

            string levelId = TryObtainId(levelResult);

            // If object creation failed, the action is never posted and the callback never runs.
            if (string.IsNullOrEmpty(levelId))
            {
                return;
            }

            var actionData = new Dictionary<string, string>{
                { "level", levelId },
			    { "fb:explicitly_shared", "true" }
            };

            // Now we assume that the post action exists, and we're good to go. So we fire the action
            FB.API("/me/" + APP_NAME + ":complete", HttpMethod.POST, result =>
            {
                string actionId = TryObtainId(result);

                // actionId is null when the action post failed, so the callback must handle a null
                // id.
                if (callback != null)
                    callback(actionId);
            }, actionData);


        }, newObjectDict);
    }

    /// <summary>
    /// Returns null on a Graph error, an empty body, or a body that is not a JSON object. Otherwise
    /// it returns the "id" field as text.
    /// </summary>
    private static string TryObtainId(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            return null;
        }

        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        return dict == null ? null : dict["id"].ToString();
    }



    /// <summary>
    /// Starts a canvas purchase of one unit of the given product. onSuccess runs only when there is
    /// no error and the user did not cancel.
    /// </summary>
    public static void CanvasPay(string productUrl, System.Action onSuccess)
    {
        FB.Canvas.Pay(productUrl, "purchaseitem", 1, null, null, null, null, null, (IPayResult result) =>
       {
           if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
           {
               onSuccess();
           }
       });

    }

    public static void InviteFriends()
    {
        // Opens the mobile app invite dialog, and no result is handled.
        FB.Mobile.AppInvite(new System.Uri("https://fb.me/YOUR_APP_LINK_ID"));
    }


}
