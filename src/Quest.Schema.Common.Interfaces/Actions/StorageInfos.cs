using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Actions.Storages;
using Quest.Schema.Common.Interfaces.Actions.Storages.Infos;
using Quest.Schema.Common.Interfaces.Messaging;

namespace Quest.Schema.Common.Interfaces.Actions
{
    /// <summary>
    /// The storage infos of actions
    /// </summary>
    public static class StorageInfos
    {
        private static readonly StorageInfo<ScriptLocation> ms_scriptLocations = new StorageInfo<ScriptLocation>("ScriptLocations", () => null);
        private static readonly StorageInfo<EditableMessageList<int>> ms_actionMessages = new StorageInfo<EditableMessageList<int>>("ActionMessages", () => new EditableMessageList<int>());

        /// <summary>
        /// Per action id, its location in the script
        /// </summary>
        public static StorageInfo<ScriptLocation> ScriptLocations
        {
            get { return ms_scriptLocations; }
        }

        /// <summary>
        /// Per action id, its messages
        /// </summary>
        public static StorageInfo<EditableMessageList<int>> ActionMessages
        {
            get { return ms_actionMessages; }
        }

        /// <summary>
        /// The set of all storage infos
        /// </summary>
        public static IEnumerable<StorageInfo> Dictionary
        {
            get { return new StorageInfo[] { ms_scriptLocations, ms_actionMessages }; }
        }
    }
}
