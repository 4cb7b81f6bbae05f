/*
 * Works out which access types a caller has on an ACL object. Super users and holders of the
 * FullControl right get FullControl alone. Anyone else gets the distinct AccessType values of the
 * ACL items whose ObjectId equals the user id, one of the user's rights or one of the user's
 * roles.
 */
using GALREVAN.Framework.Common.ACL;
using GALREVAN.Framework.Constants;
using System.Collections.Generic;
using System.Linq;

namespace GALREVAN.Framework.ApiUtils
{
    public static class RequestUserExtensions
    {

        public static List<AccessType> GetAccessTypes(this RequestUser requestUser, ACLObject aclObject)
        {
            // A null user gets an empty list rather than null, so callers can call Contains
            // directly.
            if (requestUser == null) { return new List<AccessType>(); }
            if (requestUser.IsSuperUser) { return new List<AccessType> { AccessType.FullControl }; }
            if (requestUser?.ListRights != null)
            {
                if (requestUser.ListRights.Contains(Framework.Constants.RightEnums.SystemRights.FullControl.ToString()))
                {
                    return new List<AccessType> { AccessType.FullControl };
                }
            }

            var result = new List<AccessType>();
            var userId = requestUser.UserId;
            var rights = requestUser.ListRights;
            var roles = requestUser.ListRoles;
            // The user id is compared in default Guid.ToString() form, which is lowercase with
            // hyphens, so ACL ids stored in another format do not match.
            result.AddRange(aclObject.ACLItems
                        .Where(x => x.ObjectId == userId.ToString() || (rights != null && rights.Contains(x.ObjectId)) || (roles != null && roles.Contains(x.ObjectId)))
                        .Select(x => x.AccessType)
                        .Distinct());
            return result;
        }
    }
}
