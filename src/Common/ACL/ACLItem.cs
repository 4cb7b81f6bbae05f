using GALREVAN.Framework.Constants;

namespace GALREVAN.Framework.Common.ACL
{
    /// <summary>
    /// One ACL entry; ObjectId is a user id, a right or a role.
    /// </summary>
    public class ACLItem
    {
        public string ObjectId { get; set; }

        public AccessType AccessType { get; set; }
    }
}
