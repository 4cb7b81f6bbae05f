namespace GALREVAN.Framework.Constants
{
    /// <summary>
    /// Cookie names for the CookieKeys overloads of ICookieHelper; the member name is the cookie name.
    /// </summary>
    public enum CookieKeys
    {
    }
}
