using System;

namespace Quest.Schema.Common.Interfaces.Actions.Storages.Infos
{
    /// <summary>
    /// Kind of content of type TValue stored per action
    /// </summary>
    /// <typeparam name="TValue">Type of the content</typeparam>
    public sealed class StorageInfo<TValue> : StorageInfo
    {
        private readonly Func<TValue> m_createEmpty;

        /// <summary>
        /// Creates the storage info
        /// </summary>
        /// <param name="name">Name of the storage</param>
        /// <param name="createEmpty">Makes a new empty value</param>
        public StorageInfo(string name, Func<TValue> createEmpty)
            : base(name)
        {
            if (ReferenceEquals(createEmpty, null))
                throw new ArgumentNullException("createEmpty");
            m_createEmpty = createEmpty;
        }

        /// <summary>
        /// Makes a new empty value
        /// </summary>
        /// <returns>Empty value</returns>
        public TValue CreateEmpty()
        {
            return m_createEmpty();
        }
    }
}
