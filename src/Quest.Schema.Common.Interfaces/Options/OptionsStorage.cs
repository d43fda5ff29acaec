using System;
using System.Collections.Generic;

namespace Quest.Schema.Common.Interfaces.Options
{
    /// <summary>
    /// Storage of option values by key
    /// </summary>
    public class OptionsStorage
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Sets the value of the option
        /// </summary>
        /// <param name="key">Option key</param>
        /// <param name="value">Value</param>
        public void Set(string key, object value)
        {
            m_values[key] = value;
        }

        /// <summary>
        /// Gets the value set under the key, default(T) when none
        /// </summary>
        /// <typeparam name="T">Type of the value</typeparam>
        /// <param name="key">Option key</param>
        /// <returns>Value</returns>
        public T Get<T>(string key)
        {
            object value;
            if (m_values.TryGetValue(key, out value) && value is T)
                return (T)value;
            return default(T);
        }
    }
}
