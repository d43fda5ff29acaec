using System;
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.Interfaces.Actions.Contents
{
    /// <summary>
    /// Content of an action about a schema object
    /// </summary>
    public class DDLActionContent : ActionContent
    {
        private readonly SearchLevels<string> m_obj;

        /// <summary>
        /// Creates the content
        /// </summary>
        /// <param name="obj">Path of the object</param>
        public DDLActionContent(SearchLevels<string> obj)
        {
            if (ReferenceEquals(obj, null))
                throw new ArgumentNullException("obj");
            m_obj = obj;
        }

        /// <summary>
        /// Path of the object the action is about
        /// </summary>
        public SearchLevels<string> Obj
        {
            get { return m_obj; }
        }
    }
}
