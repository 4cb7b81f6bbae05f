/*
 * Authorizes MVC actions against the current user's claims, and computes a user's access types on
 * an ACL object. The attribute is built either with one numeric right or with comma-separated
 * roles, rights and an app name. OnAuthorization builds a RequestUser from the request's claims
 * and sets a ForbidResult when IsAllow rejects that user. RequestUserExtensions applies the same
 * super-user and administrator shortcuts before it filters ACL items.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Http;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Framework.Entities;
using GALREVAN.Framework.Entities.Enums;
using GALREVAN.Framework.Constants;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.ApiUtils.Utils;

namespace GALREVAN.Framework.ApiUtils.Authentication
{
    public class PermissionJWTAttribute :
        AuthorizeAttribute, IAuthorizationFilter
    {
        private readonly string _roles;
        private readonly string _rights;
        private readonly string _app;
        private readonly int _right;

        /// <summary>
        /// Zero means no numeric right is required; IsAllow compares the value as uppercase
        /// hexadecimal.
        /// </summary>
        public PermissionJWTAttribute(int right)
        {
            _right = right;
        }

        /// <summary>
        /// Roles and rights are comma-separated with no trimming, so "a, b" yields "a" and " b".
        /// The app name is matched as a whole.
        /// </summary>
        public PermissionJWTAttribute(string roles = null, string rights = null, string app = null)
        {
            _roles = roles;
            _rights = rights;
            _app = app;
        }

        public void OnAuthorization(AuthorizationFilterContext context)
        {
            var requestUserInfo = GetRequestInfo(context.HttpContext.Request);
            if (!IsAllow(requestUserInfo))
            {
                // When context.Result is left unset, the action runs.
                context.Result = new ForbidResult();
            }
        }

        /// <summary>
        /// Checks run in order and the first match grants access: super-user or administrator
        /// right, then no requirement at all, then roles, rights, numeric right and app. Any one
        /// matching list is enough; the lists are not combined.
        /// </summary>
        protected virtual bool IsAllow(RequestUser actor)
        {
            if (actor == null) return false;
            if ((actor != null
                && actor.ListRights != null && actor.ListRights.Contains((RightEnums.SystemRights.AdministratorRight).ToString()))
                || (actor.IsSuperUser)
                )
                return true;
            // With nothing configured, any non-null user passes.
            if (string.IsNullOrEmpty(_roles) && string.IsNullOrEmpty(_rights) && string.IsNullOrEmpty(_app) && _right == 0)
                return true;

            if (!string.IsNullOrEmpty(_roles) && actor.ListRoles != null)
            {
                var listRole = _roles.Split(',');
                if (actor.ListRoles.Any(x => listRole.Any(z => z == x)))
                {
                    return true;
                }
            }

            if (!string.IsNullOrEmpty(_rights) && actor.ListRights != null)
            {
                var listRight = _rights.Split(',');
                if (actor.ListRights.Any(x => listRight.Any(z => z == x)))
                {
                    return true;
                }
            }

            // The right is formatted as hex with no prefix: 26 gives "1A", and that exact string
            // must appear in ListRights.
            if (_right != 0 && actor.ListRights != null && actor.ListRights.Any(x => x == _right.ToString("X")))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(_app) && actor.ListApps != null && actor.ListApps.Any(x => x == _app))
                return true;

            return false;
        }
        /// <summary>
        /// Reads from HttpContext.User, so the result reflects the claims the authentication scheme
        /// set.
        /// </summary>
        public static RequestUser GetRequestInfo(HttpRequest request)
        {
            return RequestUserUtils.GetRequestInfo(request.HttpContext.User.Claims);
        }
    }

    public static class RequestUserExtensions
    {
        /// <summary>
        /// Returns an empty list for a null user, and AllAccess alone for super-users or holders of
        /// the administrator right.
        /// </summary>
        public static List<AccessType> GetAccessTypes(this RequestUser requestUser, ACLObject aclObject)
        {
            if (requestUser == null)
            {
                return new List<AccessType>();
            }
            if (requestUser.IsSuperUser)
            {
                return new List<AccessType> { AccessType.AllAccess };
            }
            if (requestUser != null
                && requestUser.ListRights != null)
            {
                if (requestUser.ListRights.Contains((RightEnums.SystemRights.AdministratorRight).ToString()))
                {
                    return new List<AccessType> { AccessType.AllAccess };
                }
            }


            var accessTypes = new List<AccessType>();
            var userId = requestUser.UserId;
            var rights = requestUser.ListRights;
            var roles = requestUser.ListRoles;
            // An ACL item applies when its ObjectId equals the user id as a string or appears in
            // the user's rights or roles. The same access type from several items is kept once.
            accessTypes.AddRange(aclObject.ACLItems.Where(x => x.ObjectId == userId.ToString() || rights.Contains(x.ObjectId) || roles.Contains(x.ObjectId)).Select(x => x.AccessType).Distinct());
            return accessTypes;
        }
    }
}
