// Stand-in for the game's level server: keeps versioned string values per key in memory over HTTP.
// Usage: PlatformServer <port> [levels folder]. Each L7.txt in the folder becomes key L7, version 0.
// Routes (answers are JSON with key, value, version, maxVersion):
//   GET  /values/{key}?version=N  that version; -1 or a missing version gives the newest; 404 for no key
//   POST /values/{key}            body {"value":"..."} stored as the next version (0, 1, ...)
//   GET  /values                  {"values":[the newest of every key]}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class Program
{
    private static Dictionary<string, List<string>> _values = new Dictionary<string, List<string>>();

    private static JsonSerializerOptions _options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        if (args.Length > 1)
        {
            foreach (var file in Directory.GetFiles(args[1], "*.txt"))
            {
                _values[Path.GetFileNameWithoutExtension(file)] = new List<string> { File.ReadAllText(file) };
            }
        }

        var listener = new HttpListener();
        listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        listener.Start();
        Console.WriteLine("Level server on http://127.0.0.1:{0}/ with {1} keys", port, _values.Count);
        while (true)
        {
            var context = listener.GetContext();
            int status;
            string body;
            try
            {
                status = Handle(context.Request, out body);
            }
            catch (Exception e)
            {
                status = 400;
                body = JsonSerializer.Serialize(new { error = e.Message }, _options);
            }
            Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, status);
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    private static int Handle(HttpListenerRequest request, out string body)
    {
        var parts = request.Url.AbsolutePath.Trim('/').Split('/');
        body = JsonSerializer.Serialize(new { error = "not found" }, _options);
        if (parts[0] != "values" || parts.Length > 2)
        {
            return 404;
        }

        if (parts.Length == 1)
        {
            if (request.HttpMethod != "GET")
            {
                return 405;
            }
            var all = _values.Select(p => Answer(p.Key, p.Value.Count - 1)).ToList();
            body = JsonSerializer.Serialize(new { values = all }, _options);
            return 200;
        }

        var key = Uri.UnescapeDataString(parts[1]);
        List<string> versions;
        if (request.HttpMethod == "POST")
        {
            string text;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
            var value = JsonDocument.Parse(text).RootElement.GetProperty("value").GetString();
            if (!_values.TryGetValue(key, out versions))
            {
                versions = new List<string>();
                _values[key] = versions;
            }
            versions.Add(value);
            body = JsonSerializer.Serialize(Answer(key, versions.Count - 1), _options);
            return 200;
        }
        if (request.HttpMethod != "GET")
        {
            return 405;
        }
        if (!_values.TryGetValue(key, out versions))
        {
            return 404;
        }
        long version;
        if (!long.TryParse(request.QueryString["version"], out version) || version < 0 || version >= versions.Count)
        {
            version = versions.Count - 1;
        }
        body = JsonSerializer.Serialize(Answer(key, (int)version), _options);
        return 200;
    }

    private static Dictionary<string, object> Answer(string key, int version)
    {
        var versions = _values[key];
        return new Dictionary<string, object>
        {
            { "key", key },
            { "value", versions[version] },
            { "version", version },
            { "maxVersion", versions.Count - 1 }
        };
    }
}
