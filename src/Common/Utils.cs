/*
 * Tests whether a string parses as a Guid; null gives false.
 */
using System;

namespace GALREVAN.Framework.Common
{
    public static class Utils
    {
        public static bool IsGuid(string value)
        {
            return Guid.TryParse(value, out _);
        }
    }
}
