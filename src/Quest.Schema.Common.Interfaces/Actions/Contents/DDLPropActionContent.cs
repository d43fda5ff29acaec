using System;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.Interfaces.Actions.Contents
{
    /// <summary>
    /// Content of an action about a schema object and its property values
    /// </summary>
    public class DDLPropActionContent : DDLActionContent
    {
        private readonly PropertyValues m_properties;

        /// <summary>
        /// Creates the content
        /// </summary>
        /// <param name="obj">Path of the object</param>
        /// <param name="properties">Property values of the object</param>
        public DDLPropActionContent(SearchLevels<string> obj, PropertyValues properties)
            : base(obj)
        {
            if (ReferenceEquals(properties, null))
                throw new ArgumentNullException("properties");
            m_properties = properties;
        }

        /// <summary>
        /// Property values of the object
        /// </summary>
        public PropertyValues Properties
        {
            get { return m_properties; }
        }
    }
}
