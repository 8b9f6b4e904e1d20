using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// Keeps versioned values (the level files) on the level server. Its address is the
    /// "PlatformServerUrl" setting, read at the first request; requests run as coroutines on a
    /// runner object of its own, kept across scenes and made again if it was destroyed.
    /// </summary>
    public class PlatformService : IPlatformService
    {
        private RestClient _restClient;

        private Runner _runner;

        private class Runner : MonoBehaviour
        {
        }

        private RestClient Client
        {
            get
            {
                if (_runner == null)
                {
                    var runnerObject = new GameObject("PlatformService");
                    UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                    _runner = runnerObject.AddComponent<Runner>();
                    var url = ServiceLocator.Get<ISettingsService>().Get<string>("PlatformServerUrl", "http://127.0.0.1:5000");
                    _restClient = new RestClient(_runner, url);
                    _restClient.AddDefaultHeaders("Content-Type", "application/json");
                }
                return _restClient;
            }
        }

        /// <summary>
        /// Stores value as a new version of key; the answer carries that version.
        /// </summary>
        public void SaveValue(string key, string value, Action<ApplicationDataDto> callBack = null, Action failed = null)
        {
            var request = CreateRequest();
            request.Data = new ApplicationDataDto { key = key, value = value };
            Client.Post<ApplicationDataDto>("values/" + Uri.EscapeDataString(key), request, r => Answer(r, callBack, failed));
        }

        public void LoadValue(string key, Action<ApplicationDataDto> callBack = null, Action failed = null)
        {
            LoadValue(key, -1, callBack, failed);
        }

        /// <summary>
        /// Version -1, or one the server does not hold, gives the newest.
        /// </summary>
        public void LoadValue(string key, long version, Action<ApplicationDataDto> callBack = null, Action failed = null)
        {
            var request = CreateRequest();
            request.Parameters = new Dictionary<string, string> { { "version", version.ToString() } };
            Client.Get<ApplicationDataDto>("values/" + Uri.EscapeDataString(key), request, r => Answer(r, callBack, failed));
        }

        public void LoadAllValues(Action<ApplicationDataCollectionDto> callBack = null, Action failed = null)
        {
            Client.Get<ApplicationDataCollectionDto>("values", CreateRequest(), r => Answer(r, callBack, failed));
        }

        private static RestRequest CreateRequest()
        {
            return new RestRequest { Headers = new Dictionary<string, string> { { "Accept", "application/json" } } };
        }

        /// <summary>
        /// Only a 200 answer with a readable body reaches callBack; anything else calls failed.
        /// </summary>
        private static void Answer<T>(RestResponse<T> response, Action<T> callBack, Action failed) where T : class
        {
            if (response.IsSuccess && response.StatusCode == 200 && response.Data != null)
            {
                if (callBack != null)
                {
                    callBack(response.Data);
                }
            }
            else if (failed != null)
            {
                failed();
            }
        }
    }
}
