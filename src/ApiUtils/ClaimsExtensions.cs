/*
 * Extension methods that find a claim by exact Type and convert its Value to a string, Guid, bool,
 * DateTime or JSON list. Each reader takes only the first claim whose type matches, so later
 * duplicates are ignored. A missing claim gives null, or false for the bool reader.
 */
using Newtonsoft.Json;
using GALREVAN.Framework.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace GALREVAN.Framework.ApiUtils
{
    public static class ClaimsExtensions
    {
        public static string GetStringClaim(this IEnumerable<Claim> claims, string key)
        {
            var result = claims.FirstOrDefault(x => x.Type == key);
            if (result != null)
            {
                return result.Value;
            }
            return null;
        }
        public static Guid? GetGuidClaim(this IEnumerable<Claim> claims, string key)
        {
            var result = claims.FirstOrDefault(x => x.Type == key);
            // The value is parsed only when Common.Utils.IsGuid returns true for it; otherwise
            // null is returned.
            if (result != null && !string.IsNullOrEmpty(result.Value) && Common.Utils.IsGuid(result.Value))
            {
                return Guid.Parse(result.Value);
            }
            return null;
        }
        public static bool GetBoolClaim(this IEnumerable<Claim> claims, string key)
        {
            var result = claims.FirstOrDefault(x => x.Type == key);
            // bool.TryParse accepts "true" or "false" in any letter case, so "True" gives true.
            // Values such as "1" or "yes" fall back to false, which cannot be told apart from a
            // missing claim.
            if (result != null && !string.IsNullOrEmpty(result.Value) && bool.TryParse(result.Value,out bool resultBool))
            {
                return resultBool;
            }
            return false;
        }
        public static DateTime? GetDateClaim(this IEnumerable<Claim> claims, string key)
        {
            var result = claims.FirstOrDefault(x => x.Type == key);
            if (result != null && !string.IsNullOrEmpty(result.Value))
            {
                // DateTime.Parse uses the current culture and throws FormatException on text it
                // cannot read.
                return DateTime.Parse(result.Value);
            }
            return null;
        }
        public static List<string> GetListStringClaim(this IEnumerable<Claim> claims, string key)
        {
            var result = claims.FirstOrDefault(x => x.Type == key);
            if (result == null || string.IsNullOrEmpty(result.Value))
            {
                return null;
            }
            // The value must be a JSON array of strings, e.g. ["a","b"]. A present but empty value
            // gives null, not an empty list.
            return JsonConvert.DeserializeObject<List<string>>(result.Value);
        }
        public static List<Guid> GetListGuidClaim(this IEnumerable<Claim> claims, string key)
        {
            var result = claims.FirstOrDefault(x => x.Type == key);
            if (result == null || string.IsNullOrEmpty(result.Value))
            {
                return null;
            }
            // Each element of the JSON array must be text that Json.NET can read as a Guid.
            return JsonConvert.DeserializeObject<List<Guid>>(result.Value);
        }
    }
}
