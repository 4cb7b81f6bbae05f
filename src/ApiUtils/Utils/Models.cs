/*
 * Contracts for the cookie helper and the request helper, plus a value type that pairs an error
 * key with its message.
 */
using GALREVAN.Framework.Constants;
using System;
using System.Threading.Tasks;

namespace GALREVAN.Framework.ApiUtils.Utils
{
    public interface ICookieHelper
        {
            void SetCookie(string value, string key);
            void SetCookie(string value, string key, bool isProtected);
            void SetCookie(string value, CookieKeys key);
            string GetCookie(string key);
            string GetCookie(string key, bool isProtected);
            string GetCookie(CookieKeys key);
            void DeleteCookie(string key);
            void DeleteCookie(CookieKeys key);
        }



    /// <summary>
    /// Exposes only GetApplicationId; GetCurrentUser on DefaultHttpRequestHelper is not part of
    /// this contract.
    /// </summary>
    public interface IHttpRequestHelper
    {
        Task<Guid?> GetApplicationId();
    }

    /// <summary>
    /// Readonly record struct, so equality compares Key and ErrorMessage by value, and the
    /// init-only properties allow with expressions.
    /// </summary>
    public readonly record struct DetailedErrorResponse
    {
        public DetailedErrorResponse(string Key ,string ErrorMessage)
        {
           this.Key = Key;
           this.ErrorMessage = ErrorMessage; 
        }

        public string Key { get; init; }
        public string ErrorMessage { get; init; }

        /// <summary>
        /// Lets callers write var (key, message) = response.
        /// </summary>
        public void Deconstruct(out string Key, out string ErrorMessage)
        {
            Key = this.Key;
            ErrorMessage = this.ErrorMessage;
        }
    }
}
