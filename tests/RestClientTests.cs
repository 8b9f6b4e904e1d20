/*
 * Runs RestClient and PlatformService against a real HttpListener bound to a loopback port found
 * free when each test instance is built. Each call under test sends its request first. Answer then
 * takes that request from the listener and records the method, path with query, X-App and Accept
 * headers, content type and body as one pipe-joined line. It replies with the given status and
 * body and runs one engine frame so the client's callback fires. xUnit builds a new instance per
 * test and calls Dispose afterwards, so every test gets its own port and listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Services;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 22: RestClient and the platform service against an HTTP listener on a free loopback port
/// that answers one request at a time.
/// </summary>
public class RestClientTests : IDisposable
{
    /// <summary>
    /// Empty component that gives RestClient a MonoBehaviour to run on.
    /// </summary>
    private class Runner : MonoBehaviour
    {
    }

    private readonly HttpListener _listener = new HttpListener();
    private readonly string _url = "http://127.0.0.1:" + FreePort();

    public RestClientTests()
    {
        // Resets the engine before each test, because the client needs a GameObject and frames.
        TestGame.Fresh();
        _listener.Prefixes.Add(_url + "/");
        _listener.Start();
    }

    public void Dispose()
    {
        _listener.Close();
    }

    public static int FreePort()
    {
        // Binding to port 0 lets the OS pick a free port. The probe is stopped so the HttpListener
        // can bind to it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// Answers the pending request and runs the frame that hands the answer over; returns what came in.
    /// </summary>
    private string Answer(int status, string body)
    {
        var task = _listener.GetContextAsync();
        // Waits up to 5 seconds for the client's request, so the test fails instead of hanging if
        // none arrives.
        Assert.True(task.Wait(5000));
        var request = task.Result.Request;
        // A missing header or an empty body shows as an empty field between pipes.
        var seen = string.Join("|", request.HttpMethod, request.Url.PathAndQuery, request.Headers["X-App"], request.Headers["Accept"],
            request.ContentType, new StreamReader(request.InputStream).ReadToEnd());
        var bytes = System.Text.Encoding.UTF8.GetBytes(body);
        task.Result.Response.StatusCode = status;
        task.Result.Response.OutputStream.Write(bytes, 0, bytes.Length);
        task.Result.Response.Close();
        // One frame lets the client pick up the closed response and call back.
        EngineHost.RunFrame();
        return seen;
    }

    [Fact]
    public void GetAndPostCarryHeadersQueryAndJsonBody()
    {
        var client = new RestClient(new GameObject("Runner").AddComponent<Runner>(), _url + "/api");
        client.AddDefaultHeaders("X-App", "game");
        client.AddDefaultHeaders("Accept", "text/plain");
        // Content-Type is also a default, yet the GET is expected to send none. The request's own
        // Accept overrides the default text/plain.
        client.AddDefaultHeaders("Content-Type", "application/json");
        var request = new RestRequest
        {
            Headers = new Dictionary<string, string> { { "Accept", "application/json" } },
            Parameters = new Dictionary<string, string> { { "version", "-1" }, { "q", "a b&c" } },
            Data = new ApplicationDataDto { key = "L1", value = "{\"x\":1}" }
        };
        RestResponse<ApplicationDataDto> got = null;
        client.Get<ApplicationDataDto>("values/L1", request, r => got = r);
        // Parameters become a query string in their given order, with the space as %20 and & as
        // %26. The GET sends no body.
        Assert.Equal("GET|/api/values/L1?version=-1&q=a%20b%26c|game|application/json||", Answer(200, "{\"key\":\"L1\",\"version\":2,\"maxVersion\":3}"));
        Assert.True(got.IsSuccess);
        Assert.Equal(200, got.StatusCode);
        Assert.Equal(3, got.Data.maxVersion);

        client.Post<ApplicationDataDto>("values/L1", request, r => got = r);
        // The POST sends the DTO as JSON with its content type. The quotes inside value are
        // escaped, and the unset version fields are written as 0.
        Assert.Equal("POST|/api/values/L1?version=-1&q=a%20b%26c|game|application/json|application/json|{\"key\":\"L1\",\"value\":\"{\\\"x\\\":1}\",\"version\":0,\"maxVersion\":0}",
            Answer(200, "{\"key\":\"L1\",\"version\":4}"));
        Assert.Equal(4, got.Data.version);

        client.Get<ApplicationDataDto>("values/L1", request, r => got = r);
        // A 500 gives IsSuccess false and null Data, even though the body is valid JSON.
        Answer(500, "{\"key\":\"L1\"}");
        Assert.False(got.IsSuccess);
        Assert.Null(got.Data);
    }

    [Fact]
    public void PlatformServiceCallsFailedOnErrorAnswers()
    {
        // PlatformService takes its server address from the PlatformServerUrl PlayerPrefs key.
        ServiceLocator.RegisterService<ISettingsService>(new SettingsService(), true);
        PlayerPrefs.SetString("PlatformServerUrl", _url);
        var service = new PlatformService();
        var outcomes = new List<string>();
        service.LoadValue("L 1", 3, d => outcomes.Add(d.key), () => outcomes.Add("failed"));
        // The space in the key is sent as %20 and the version goes into the query. The 404 answer
        // runs the fail action.
        Assert.Equal("GET|/values/L%201?version=3||application/json||", Answer(404, "{\"error\":\"not found\"}"));
        service.LoadValue("L1", d => outcomes.Add(d.key), () => outcomes.Add("failed"));
        // A 200 whose body is not JSON also runs the fail action.
        Answer(200, "not json");
        service.LoadAllValues(d => outcomes.Add(d.values[0].key), () => outcomes.Add("failed"));
        Assert.StartsWith("GET|/values|", Answer(200, "{\"values\":[{\"key\":\"L7\"}]}"));

        // A fresh free port has no listener, so the save cannot connect, and its fail action runs
        // after one frame.
        PlayerPrefs.SetString("PlatformServerUrl", "http://127.0.0.1:" + FreePort());
        new PlatformService().SaveValue("L1", "{}", d => outcomes.Add(d.key), () => outcomes.Add("failed"));
        EngineHost.RunFrame();
        Assert.Equal(new[] { "failed", "failed", "L7", "failed" }, outcomes);
    }
}
