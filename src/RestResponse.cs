/// <summary>
/// What RestClient answers: the HTTP status, whether the request reached the server, the raw
/// body and the body read as T (default when it could not be read).
/// </summary>
public class RestResponse<T>
{
    public long StatusCode { get; set; }

    public bool IsSuccess { get; set; }

    public string Text { get; set; }

    public T Data { get; set; }
}
