/*
 * Authorization filter attribute that loads the caller through RequestUserUtils and checks it
 * against the roles, rights, app name or numeric right given to its constructor. The two
 * constructors set separate fields: one sets only the numeric right, the other only the
 * comma-separated strings. A single match of any kind grants access. With no match, the filter
 * sets a ForbidResult, which ends the request before the action runs. Subclasses can override
 * IsAllow to change the rule.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Linq;
using GALREVAN.Framework.Business;

namespace GALREVAN.Framework.ApiUtils
{
    public class PermissionJWTAttribute : AuthorizeAttribute, IAuthorizationFilter
    {
        private readonly string _roles;
        private readonly string _rights;
        private readonly string _app;
        /// <summary>
        /// Zero means no numeric right is required, so a right of 0 cannot be demanded.
        /// </summary>
        private readonly int _right;

        public PermissionJWTAttribute(int right)
        {
            _right = right;
        }
        public PermissionJWTAttribute(string roles = null, string rights = null, string app = null)
        {
            _roles = roles;
            _rights = rights;
            _app = app;
        }

        public void OnAuthorization(AuthorizationFilterContext context)
        {
            // Because OnAuthorization is synchronous, .Result blocks the thread until the caller
            // has been looked up.
            var actor = RequestUserUtils.GetRequestInfo(context.HttpContext.Request).Result;

            if (!IsAllow(actor))
            {
                context.Result = new ForbidResult();
            }
        }

        protected virtual bool IsAllow(RequestUser actor)
        {
            if (actor == null) return false;

            // Super users, and holders of the FullControl system right as named by its enum, pass
            // every check.
            if (((actor?.ListRights != null) && actor.ListRights.Contains(Framework.Constants.RightEnums.SystemRights.FullControl.ToString())) || actor.IsSuperUser) return true;

            // With no requirement set, as with a bare [PermissionJWT], any resolved caller is
            // allowed.
            if (string.IsNullOrEmpty(_roles) && string.IsNullOrEmpty(_rights) && string.IsNullOrEmpty(_app) && _right == default(int))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(_roles) && actor.ListRoles != null)
            {
                // Split does not trim, so "Admin, Editor" yields " Editor" with a leading space.
                // That entry matches only a role spelled with the space.
                string[] listRole = _roles.Split(',');
                if (actor.ListRoles.Any(x => listRole.Any(z => z == x)))
                {
                    return true;
                }
            }
            if (!string.IsNullOrEmpty(_rights) && actor.ListRights != null)
            {
                string[] listRight = _rights.Split(',');
                if (actor.ListRights.Any(x => listRight.Any(z => z == x)))
                {
                    return true;
                }
            }

            // The number is compared as uppercase hex without a prefix, so 255 matches the right
            // string "FF".
            if (_right != default(int) && actor.ListRights != null && actor.ListRights.Any(x => x == _right.ToString("X")))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(_app) && actor.ListApps != null && actor.ListApps.Any(x => x == _app))
            {
                return true;
            }
            return false;
        }
    }
}
