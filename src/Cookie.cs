using System.Collections.Generic;

/// <summary>
/// Keeps the session cookie that the server sets, and gives it back as request headers.
/// </summary>
public class Cookie
{
    private static Cookie _sharedInstance;
    private string _cookie;

    public static Cookie GetSharedInstance()
    {
        if(_sharedInstance == null)
            _sharedInstance = new Cookie();
        return _sharedInstance;
    }

    /// <summary>
    /// Takes a Set-Cookie value; only its name=value pair is sent back.
    /// </summary>
    public void SetCookie(string setCookie)
    {
        _cookie = setCookie.Split(';')[0];
    }

    /// <summary>
    /// The headers that carry the stored cookie, or null while none is stored.
    /// </summary>
    public Dictionary<string, string> GetCookie()
    {
        if(_cookie == null)
            return null;

        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("Cookie", _cookie);
        return header;
    }
}
