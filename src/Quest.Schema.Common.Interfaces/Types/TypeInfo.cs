using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Types.Extension;

namespace Quest.Schema.Common.Interfaces.Types
{
    /// <summary>
    /// Type of schema objects
    /// </summary>
    public class TypeInfo
    {
        private readonly int m_index;
        private readonly IEnumerable<ExtensionInfo> m_extensionInfos;

        /// <summary>
        /// Creates the type info
        /// </summary>
        /// <param name="index">Index of the type</param>
        /// <param name="extensionInfos">Extensions of the type</param>
        public TypeInfo(int index, params ExtensionInfo[] extensionInfos)
        {
            m_index = index;
            m_extensionInfos = extensionInfos;
        }

        /// <summary>
        /// Index of the type
        /// </summary>
        public int Index
        {
            get { return m_index; }
        }

        /// <summary>
        /// Extensions of the type
        /// </summary>
        public IEnumerable<ExtensionInfo> ExtensionInfos
        {
            get { return m_extensionInfos; }
        }
    }
}
