/*
 * Reads, writes and deletes cookies on the current HTTP context, encrypting values with ASP.NET
 * Core Data Protection unless told not to. The CookieKeys overloads use the enum member name as
 * the cookie key and take the protected path.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Http;
using GALREVAN.Framework.Constants;

namespace GALREVAN.Framework.ApiUtils.Utils
{
    public class CookieHelper : ICookieHelper
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IDataProtector _protector;

        public CookieHelper(IHttpContextAccessor httpContextAccessor, IDataProtectionProvider provider)
        {
            _httpContextAccessor = httpContextAccessor;
            // The purpose string is this type's full name, so only a protector made with the same
            // purpose and key ring can unprotect these cookies.
            _protector = provider.CreateProtector(GetType().FullName);
        }

        public void SetCookie(string value, string key)
        {
            // The two-argument overload always protects the value.
            SetCookie(value, key, true);
        }

        public void SetCookie(string value, string key, bool isProtected)
        {
            if (isProtected)
            {
                _httpContextAccessor.HttpContext.Response.Cookies.Append(key, ProtectCookieValue(value));
                return;
            }
            
            // The unprotected path stores the value as given.
            _httpContextAccessor.HttpContext.Response.Cookies.Append(key, value);
        }

        public void SetCookie(string value, CookieKeys key)
        {
            SetCookie(value , key.ToString());
        }

        public string GetCookie(string key)
        {
            return GetCookie(key, true);
        }

        public string GetCookie(string key, bool isProtected)
        {
            if (isProtected)
            {
                // A missing HttpContext or cookie gives null instead of an exception.
                var protectedValue = _httpContextAccessor.HttpContext?.Request.Cookies[key];

                if (protectedValue == null)
                {
                    return null;
                }

                // Unprotect throws if the value was tampered with or protected under another
                // purpose or key.
                return UnprotectCookieValue(protectedValue);
            }

            // Reads the raw cookie value without decryption.
            return _httpContextAccessor.HttpContext?.Request.Cookies[key];
        }

        public string GetCookie(CookieKeys key)
        {
            return GetCookie(key.ToString());
        }

        public void DeleteCookie(string key)
        {
            // Unlike the read path, this assumes HttpContext is present.
            _httpContextAccessor.HttpContext.Response.Cookies.Delete(key);
        }

        public void DeleteCookie(CookieKeys key)
        {
            DeleteCookie(key.ToString());
        }

        private string ProtectCookieValue(string value)
        {
            return _protector.Protect(value);
        }

        private string UnprotectCookieValue(string protectedValue)
        {
            return _protector.Unprotect(protectedValue);
        }
    }
}
