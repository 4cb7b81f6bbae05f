/*
 * Reflection helpers over public instance properties. HasProperty is false for a null object or a
 * missing property.
 */
using System.Reflection;

namespace GALREVAN.Framework.Common.Extensions
{
    /// <summary>
    /// Reads and writes public instance properties by name.
    /// </summary>
    public static class ObjectExtensions
    {
        public static bool HasProperty(this object obj, string propertyName)
        {
            return obj?.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance) != null;
        }

        public static void SetPropertyValue(this object obj, string propertyName, object value)
        {
            // A missing property makes GetProperty return null, so this throws
            // NullReferenceException; a null obj throws too.
            obj.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance).SetValue(obj, value);
        }
    }
}
