using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Actions.Storages;
using Quest.Schema.Common.Interfaces.Actions.Storages.Infos;

namespace Quest.Schema.Common.Interfaces.Actions
{
    /// <summary>
    /// Contents stored per action id, for each of a set of storage infos
    /// </summary>
    public class StorageCollection
    {
        private readonly Dictionary<StorageInfo, Dictionary<int, object>> m_storages = new Dictionary<StorageInfo, Dictionary<int, object>>();

        /// <summary>
        /// Creates the collection over the storage infos
        /// </summary>
        /// <param name="infos">Storage infos</param>
        public StorageCollection(IEnumerable<StorageInfo> infos)
        {
            if (ReferenceEquals(infos, null))
                throw new ArgumentNullException("infos");
            foreach (StorageInfo info in infos)
                m_storages[info] = new Dictionary<int, object>();
        }

        /// <summary>
        /// Tells whether the collection keeps the storage
        /// </summary>
        /// <param name="info">Storage info</param>
        /// <returns>True when it is kept</returns>
        public bool Contains(StorageInfo info)
        {
            return m_storages.ContainsKey(info);
        }

        /// <summary>
        /// Stores the content of the action
        /// </summary>
        /// <typeparam name="TValue">Type of the content</typeparam>
        /// <param name="info">Storage info</param>
        /// <param name="id">Action id</param>
        /// <param name="value">Content</param>
        public void SetContent<TValue>(StorageInfo<TValue> info, int id, TValue value)
        {
            GetStorage(info)[id] = value;
        }

        /// <summary>
        /// Reads the content stored for the action
        /// </summary>
        /// <typeparam name="TValue">Type of the content</typeparam>
        /// <param name="info">Storage info</param>
        /// <param name="id">Action id</param>
        /// <param name="value">Content, default when none</param>
        /// <returns>True when content is stored</returns>
        public bool TryGetContent<TValue>(StorageInfo<TValue> info, int id, out TValue value)
        {
            object content;
            if (GetStorage(info).TryGetValue(id, out content))
            {
                value = (TValue)content;
                return true;
            }
            value = default(TValue);
            return false;
        }

        /// <summary>
        /// Gets the content stored for the action to edit it, or a new empty one
        /// </summary>
        /// <typeparam name="TValue">Type of the content</typeparam>
        /// <param name="info">Storage info</param>
        /// <param name="id">Action id</param>
        /// <returns>Content</returns>
        public TValue GetEditObject<TValue>(StorageInfo<TValue> info, int id)
        {
            TValue value;
            return TryGetContent(info, id, out value) ? value : info.CreateEmpty();
        }

        /// <summary>
        /// Stores the edited content of the action
        /// </summary>
        /// <typeparam name="TValue">Type of the content</typeparam>
        /// <param name="info">Storage info</param>
        /// <param name="id">Action id</param>
        /// <param name="value">Content</param>
        public void SetEditObject<TValue>(StorageInfo<TValue> info, int id, TValue value)
        {
            SetContent(info, id, value);
        }

        private Dictionary<int, object> GetStorage(StorageInfo info)
        {
            Dictionary<int, object> storage;
            if (ReferenceEquals(info, null))
                throw new ArgumentNullException("info");
            if (!m_storages.TryGetValue(info, out storage))
                throw new Exception(string.Format("Storage '{0}' is not in the collection", info.Name));
            return storage;
        }
    }
}
