// Stand-in for UnityEngine.Networking (UnityWebRequest and its handlers): real HTTP through HttpClient,
// sent in the background; the operation Send returns waits for the answer when the frame loop asks,
// so on the simulated clock the answer comes in the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient _client = new HttpClient();

        private readonly string _url;
        private readonly string _method;
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

        public UnityWebRequest(string url, string method)
        {
            _url = url;
            _method = method;
        }

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        // True only when no answer came (as in Unity, an HTTP error status is not an error here).
        public bool isError => error != null;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        // Nothing native to release here; the handlers go with the request.
        public void Dispose()
        {
            uploadHandler = null;
            downloadHandler = null;
        }

        public void SetRequestHeader(string name, string value)
        {
            _headers[name] = value;
        }

        public AsyncOperation Send()
        {
            return new UnityWebRequestAsyncOperation(Task.Run(Run));
        }

        private async Task Run()
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(_method), _url))
                {
                    if (uploadHandler != null)
                    {
                        request.Content = new ByteArrayContent(uploadHandler.data);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
                    }
                    foreach (KeyValuePair<string, string> header in _headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = await _client.SendAsync(request))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        if (downloadHandler != null)
                        {
                            downloadHandler.data = body;
                        }
                        responseCode = (long)response.StatusCode;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly Task _task;

        internal UnityWebRequestAsyncOperation(Task task)
        {
            _task = task;
        }

        /// <summary>
        /// isDone blocks here until the request has finished and then gives true, so the calling
        /// thread waits. In Unity, isDone returns at once and stays false while the request is
        /// still under way.
        /// </summary>
        public override bool isDone => _task.Wait(Timeout.Infinite);
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
