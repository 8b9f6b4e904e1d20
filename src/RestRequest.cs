using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// What RestClient sends: Data is the body of a POST, Parameters go into the query string and
/// Headers are set after the client's default headers.
/// </summary>
public class RestRequest
{
    public object Data { get; set; }

    public Dictionary<string, string> Headers { get; set; }

    public Dictionary<string, string> Parameters { get; set; }

    /// <summary>
    /// "" without parameters, else "?a=1&amp;b=2" with keys and values URL-escaped.
    /// </summary>
    public string GetQueryString()
    {
        if (Parameters == null || Parameters.Count == 0)
        {
            return string.Empty;
        }
        return "?" + string.Join("&", Parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
    }
}
