namespace Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues
{
    /// <summary>
    /// Value of an object's property
    /// </summary>
    public class PropertyValue : IPropertyValue
    {
        private readonly object m_value;

        /// <summary>
        /// Creates the property value
        /// </summary>
        /// <param name="value">The value</param>
        public PropertyValue(object value)
        {
            m_value = value;
        }

        /// <summary>
        /// The value
        /// </summary>
        public object Value
        {
            get { return m_value; }
        }
    }
}
