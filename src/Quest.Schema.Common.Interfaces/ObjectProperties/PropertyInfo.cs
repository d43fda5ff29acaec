using System;

namespace Quest.Schema.Common.Interfaces.ObjectProperties
{
    /// <summary>
    /// Property of schema objects
    /// </summary>
    public class PropertyInfo
    {
        private readonly string m_name;

        /// <summary>
        /// Creates the property info
        /// </summary>
        /// <param name="name">Property name</param>
        public PropertyInfo(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            m_name = name;
        }

        /// <summary>
        /// Property name
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }
    }
}
