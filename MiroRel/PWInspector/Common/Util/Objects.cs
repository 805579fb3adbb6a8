using System.Linq;
using System.Reflection;

namespace PWInspector.Common.Util
{
    public static class Objects
    {
        /// <summary>
        /// Copies each public property of the source into the target's writable property of the
        /// same name and type.
        /// </summary>
        public static void CopyEqualProps(object target, object source)
        {
            foreach (PropertyInfo from in source.GetType().GetProperties())
            {
                PropertyInfo to = target.GetType().GetProperty(from.Name, from.PropertyType);
                if (from.CanRead && from.GetIndexParameters().Length == 0 && to != null && to.CanWrite)
                {
                    to.SetValue(target, from.GetValue(source));
                }
            }
        }

        /// <summary>
        /// Finds the property that carries the name given as its JSON name or its own name, and
        /// returns its value.
        /// </summary>
        public static bool HasProp(object obj, string prop, out object value)
        {
            var properties = obj.GetType().GetProperties().Where(e => e.GetIndexParameters().Length == 0);
            PropertyInfo found = properties.FirstOrDefault(e => e.JsonPropName() == prop)
                ?? properties.FirstOrDefault(e => e.Name == prop);
            value = found?.GetValue(obj);
            return found != null;
        }

        /// <summary>
        /// The name the property is read and written under in JSON.
        /// </summary>
        public static string JsonPropName(this PropertyInfo property)
        {
            var attribute = property.GetCustomAttribute<Newtonsoft.Json.JsonPropertyAttribute>(true);
            return attribute?.PropertyName ?? property.Name;
        }
    }
}
