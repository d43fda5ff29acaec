using System;

namespace Quest.Schema.Common.Interfaces.Actions.Storages
{
    /// <summary>
    /// Kind of content stored per action
    /// </summary>
    public abstract class StorageInfo
    {
        private readonly string m_name;

        /// <summary>
        /// Creates the storage info
        /// </summary>
        /// <param name="name">Name of the storage</param>
        protected StorageInfo(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            m_name = name;
        }

        /// <summary>
        /// Name of the storage
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }
    }
}
