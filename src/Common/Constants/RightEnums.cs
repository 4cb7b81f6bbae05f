namespace GALREVAN.Framework.Constants
{
    public static class RightEnums
    {
        /// <summary>
        /// System rights; a caller holds one when its name is in the caller's ListRights.
        /// </summary>
        public enum SystemRights
        {
            FullControl
        }
    }
}
