using System;
using System.Linq;
using System.Reflection;
using Quest.Shared.Utils;

namespace Quest.Shared.Reflection
{
    /// <summary>
    /// Helpers for reflection
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Gets the full name of the type as C# source writes it: nested types joined with '.', generic arguments in &lt;...&gt;
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Full code name</returns>
        public static string GetTypeFullCodeName(Type type)
        {
            if (ReferenceEquals(type, null))
                throw new ArgumentNullException("type");
            if (type.IsArray)
                return GetTypeFullCodeName(type.GetElementType()) + "[" + new string(',', type.GetArrayRank() - 1) + "]";
            if (type.IsGenericParameter)
                return type.Name;
            return GetTypeFullCodeName(type, type.GetGenericArguments());
        }

        private static string GetTypeFullCodeName(Type type, Type[] arguments)
        {
            string name = type.Name;
            int count = 0;
            int tick = name.IndexOf('`');
            if (tick >= 0)
            {
                count = int.Parse(name.Substring(tick + 1));
                name = name.Substring(0, tick);
            }
            int outerCount = 0;
            string prefix = string.IsNullOrEmpty(type.Namespace) ? string.Empty : type.Namespace + ".";
            if (type.IsNested)
            {
                outerCount = type.DeclaringType.GetGenericArguments().Length;
                prefix = GetTypeFullCodeName(type.DeclaringType, arguments.Take(outerCount).ToArray()) + ".";
            }
            if (count > 0)
                name += "<" + StringHelper.CombineWithDelimiter(", ", arguments.Skip(outerCount).Take(count).Select(GetTypeFullCodeName)) + ">";
            return prefix + name;
        }

        /// <summary>
        /// Gets the value of the object's public property of that name
        /// </summary>
        /// <param name="value">Object</param>
        /// <param name="name">Property name</param>
        /// <returns>Property value; null where the object has no such property</returns>
        public static object GetProperty(this object value, string name)
        {
            if (ReferenceEquals(value, null))
                throw new ArgumentNullException("value");
            PropertyInfo property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (ReferenceEquals(property, null) || property.GetIndexParameters().Length > 0)
                return null;
            return property.GetValue(value, null);
        }
    }
}
