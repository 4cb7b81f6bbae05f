namespace GALREVAN.Framework.Models
{
    /// <summary>
    /// Result code of a Response; each value is the HTTP status code it stands for.
    /// </summary>
    public enum Code
    {
        Success = 200,
        BadRequest = 400,
        InternalError = 500
    }
}
