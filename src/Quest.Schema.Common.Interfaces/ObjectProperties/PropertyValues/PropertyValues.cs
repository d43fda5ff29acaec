using System;
using System.Collections.Generic;

namespace Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues
{
    /// <summary>
    /// Property values of an object
    /// </summary>
    public class PropertyValues
    {
        private readonly Dictionary<PropertyInfo, IPropertyValue> m_values = new Dictionary<PropertyInfo, IPropertyValue>();

        /// <summary>
        /// Sets the value of the property
        /// </summary>
        /// <param name="property">Property</param>
        /// <param name="value">Value</param>
        public void Set(PropertyInfo property, object value)
        {
            if (ReferenceEquals(property, null))
                throw new ArgumentNullException("property");
            m_values[property] = new PropertyValue(value);
        }

        /// <summary>
        /// Gets the value of the property
        /// </summary>
        /// <param name="property">Property</param>
        /// <param name="value">Value, null when the property has none</param>
        /// <returns>True when the property has a value</returns>
        public bool TryGetPropertyValue(PropertyInfo property, out IPropertyValue value)
        {
            if (ReferenceEquals(property, null))
                throw new ArgumentNullException("property");
            return m_values.TryGetValue(property, out value);
        }
    }
}
