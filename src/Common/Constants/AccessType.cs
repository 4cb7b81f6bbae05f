namespace GALREVAN.Framework.Constants
{
    /// <summary>
    /// Access granted by an ACL entry.
    /// </summary>
    public enum AccessType
    {
        FullControl
    }
}
