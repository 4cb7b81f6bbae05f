/*
 * Caller identity and permission lists; PermissionJWTAttribute and GetAccessTypes compare its
 * role, right and app entries as exact strings.
 */
using GALREVAN.Framework.Constants;
using System;
using System.Collections.Generic;

namespace GALREVAN.Framework.ApiUtils
{
    public class RequestUser
    {
        public Guid UserId { get; set; }

        public string UserName { get; set; }

        public string FullName { get; set; }


        public string Avatar { get; set; }

        public bool IsSuperUser { get; set; }

        public Guid ApplicationId { get; set; }
        public List<string> ListApps { get; set; }

        public List<string> ListRoles { get; set; }
        public List<string> ListRights { get; set; }
    }
}
