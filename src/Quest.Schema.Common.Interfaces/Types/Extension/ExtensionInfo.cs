using System;
using System.Collections.Generic;

namespace Quest.Schema.Common.Interfaces.Types.Extension
{
    /// <summary>
    /// Named extension values of a type, bits added to the type's index
    /// </summary>
    public class ExtensionInfo
    {
        private readonly List<KeyValuePair<string, int>> m_extensions;

        /// <summary>
        /// Creates the extension info from name/value pairs
        /// </summary>
        /// <param name="extensions">Names and values of the extensions</param>
        public ExtensionInfo(IEnumerable<KeyValuePair<string, int>> extensions)
        {
            if (ReferenceEquals(extensions, null))
                throw new ArgumentNullException("extensions");
            m_extensions = new List<KeyValuePair<string, int>>(extensions);
        }

        /// <summary>
        /// Values of the extensions
        /// </summary>
        public IEnumerable<int> Extensions
        {
            get
            {
                foreach (KeyValuePair<string, int> item in m_extensions)
                    yield return item.Value;
            }
        }

        /// <summary>
        /// Gets the name of the extension value
        /// </summary>
        /// <param name="extension">Extension value</param>
        /// <returns>Name</returns>
        public string GetName(int extension)
        {
            foreach (KeyValuePair<string, int> item in m_extensions)
                if (item.Value == extension)
                    return item.Key;
            throw new Exception(string.Format("Extension {0} not found", extension));
        }
    }
}
