/*
 * Sends GET and POST requests to a base URL with UnityWebRequest. Each request runs as a coroutine
 * on the supplied MonoBehaviour, and the caller receives the result through a callback. Both paths
 * build the URL, apply default headers and then per-request headers, and wait for Send. They then
 * turn the outcome into a RestResponse and dispose the request after the callback. POST bodies and
 * response bodies go through the JSON serializer created in the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// RestClient uses the UnityEngine.UnityWebRequests class to send HTTP requests to web services.
/// See: https://docs.unity3d.com/ScriptReference/Networking.UnityWebRequest.html
/// </summary>
public class RestClient
{
    private string _baseUrl;

    private ISerializer _jsonSerializer;

    /// <summary>
    /// Its StartCoroutine drives every request.
    /// </summary>
    private MonoBehaviour _corountiner;

    public RestClient(MonoBehaviour corountiner, string baseUrl)
    {
        _corountiner = corountiner;
        _baseUrl = baseUrl;
        _jsonSerializer = new JsonSerializer();
    }

    public Dictionary<string, string> DefaultHeaders { get; set; }

    /// <summary>
    /// Creates the header map on first use, and a repeated key overwrites the earlier value.
    /// </summary>
    public void AddDefaultHeaders(string key, string value)
    {
        if (this.DefaultHeaders == null)
        {
            this.DefaultHeaders = new Dictionary<string, string>();
        }
        if (this.DefaultHeaders.ContainsKey(key))
        {
            this.DefaultHeaders[key] = value;
        }
        else
        {
            this.DefaultHeaders.Add(key, value);
        }
    }

    public void Post<TResult>(string action, RestRequest request, Action<RestResponse<TResult>> callback)
    {
        _corountiner.StartCoroutine(PostCorountine(action, request, callback));
    }

    public void Get<TResult>(string action, RestRequest request, Action<RestResponse<TResult>> callback)
    {
        _corountiner.StartCoroutine(GetCorountine(action, request, callback));
    }

    private IEnumerator GetCorountine<TResult>(string action, RestRequest request, Action<RestResponse<TResult>> callback)
    {
        // No separator goes before the query string, so GetQueryString's output is appended as is:
        // base "host", action "users" and query "?id=3" give "host/users?id=3".
        var webRequest = UnityWebRequest.Get(string.Format("{0}/{1}{2}", _baseUrl, action, request.GetQueryString()));

        AddHeadersToWebRequest(ref webRequest, request);

        // Suspends the coroutine until the request completes.
        yield return webRequest.Send();

        var response = GetResponse<TResult>(webRequest);

        callback(response);
        webRequest.Dispose();
    }

    private IEnumerator PostCorountine<TResult>(string action, RestRequest request, Action<RestResponse<TResult>> callback)
    {
        // request.Data is turned into JSON and sent as UTF-8 bytes.
        var postData = _jsonSerializer.Serialize(request.Data);

        UnityWebRequest webRequest = new UnityWebRequest(string.Format("{0}/{1}{2}", _baseUrl, action, request.GetQueryString()), "POST");
        byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(postData);

        // This constructor attaches no handlers, unlike UnityWebRequest.Get, so the body upload
        // and response buffer are set by hand; without the download handler no response body could
        // be read.
        webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);

        webRequest.downloadHandler = new DownloadHandlerBuffer();

        AddHeadersToWebRequest(ref webRequest, request);

        yield return webRequest.Send();

        var response = GetResponse<TResult>(webRequest);

        callback(response);
        webRequest.Dispose();
    }

    private RestResponse<TResult> GetResponse<TResult>(UnityEngine.Networking.UnityWebRequest webRequest)
    {
        var response = new RestResponse<TResult>();

        response.StatusCode = webRequest.responseCode;

        // IsSuccess stays false unless the non-error branch is reached.
        response.IsSuccess = false;

        // An HTTP error status fails the request as a network error does.
        if (webRequest.isError || webRequest.responseCode >= 400)
        {
            // On failure only StatusCode is filled, and Text and Data stay unset.
            Debug.Log(webRequest.error);
        }
        else
        {
            string data = string.Empty;

            // A null download handler leaves Text empty.
            if (webRequest.downloadHandler != null)
            {
                data = System.Text.Encoding.UTF8.GetString(webRequest.downloadHandler.data);
            }

            response.Text = data;

            // A body that cannot be deserialized leaves Data unset but still counts as success, so
            // callers can fall back to Text.
            try
            {
                response.Data = _jsonSerializer.Deserialize<TResult>(data);
            }
            catch { }
            response.IsSuccess = true;   
        }
        return response;
    }

    private void AddHeadersToWebRequest(ref UnityWebRequest webRequest, RestRequest request)
    {
        if (this.DefaultHeaders != null)
        {
            foreach (var header in this.DefaultHeaders)
            {
                webRequest.SetRequestHeader(header.Key, header.Value);
            }
        }
        // Request headers come second, so they override default headers with the same key.
        if (request.Headers != null)
        {
            foreach (var header in request.Headers)
            {
                webRequest.SetRequestHeader(header.Key, header.Value);
            }
        }
    }
}
