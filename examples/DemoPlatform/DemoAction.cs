/*
 * Builds demo actions for the script generator. Each action takes its kind from its template name
 * and turns a dotted path into owner, table and column search levels. It pairs a flat list of
 * names and values into property values through DemoScripterService.Property. Add returns the same
 * action, so sub-actions chain in order.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Interfaces.Actions.Contents;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace DemoPlatform
{
    /// <summary>
    /// An action of the demo model, such as create_table or drop_table
    /// </summary>
    sealed class DemoAction : IModelAction
    {
        /// <summary>
        /// These are the two shared kinds: create with index 1 and drop with index 2, and neither
        /// sets a delimiter flag.
        /// </summary>
        private static readonly ActionInfo ms_create = new ActionInfo(1, false, false);
        private static readonly ActionInfo ms_drop = new ActionInfo(2, false, false);

        private readonly int m_id;
        private readonly string m_templateName;
        private readonly DDLPropActionContent m_content;
        private readonly ActionInfo m_info;
        private readonly List<IModelAction> m_subActions = new List<IModelAction>();

        /// <summary>
        /// Creates the action about the object at the path "owner.object" or "owner.table.column";
        /// a table whose name starts with '#' is temporary
        /// </summary>
        public DemoAction(int id, string templateName, string path, params object[] properties)
        {
            m_id = id;
            m_templateName = templateName;
            // Only a "drop" prefix picks the drop kind; "create_index" and any other name get
            // create.
            m_info = templateName.StartsWith("drop") ? ms_drop : ms_create;
            string[] names = path.Split('.');
            SearchLevels<string> levels = new SearchLevels<string>(1);
            int[] types = { DemoScripterService.OwnerType, DemoScripterService.TableType, DemoScripterService.ColumnType };
            // Levels start at tree level 1 and follow the types array, so a path of more than
            // three parts throws on types[i]; "dbo.#staging" gives "staging" with type 0x8000 | 1.
            for (int i = 0; i < names.Length; i++)
                levels.Add(new SearchLevel<string>(names[i].TrimStart('#'), types[i] | (names[i].StartsWith("#") ? DemoScripterService.Temporary : 0)));
            PropertyValues values = new PropertyValues();
            // Properties come as name/value pairs, so "Size", 100 sets Size to 100; an odd count
            // throws on properties[i + 1], and an unknown name throws in Property.
            for (int i = 0; i < properties.Length; i += 2)
                values.Set(DemoScripterService.Property((string)properties[i]), properties[i + 1]);
            m_content = new DDLPropActionContent(levels, values);
        }

        public string TemplateName
        {
            get { return m_templateName; }
        }

        public int Id
        {
            get { return m_id; }
        }

        public bool IsNew
        {
            get { return false; }
        }

        public ActionContent Content
        {
            get { return m_content; }
        }

        public ActionInfo Info
        {
            get { return m_info; }
        }

        public IEnumerable<IModelAction> SubActions
        {
            get { return m_subActions; }
        }

        /// <summary>
        /// Adds a sub-action
        /// </summary>
        public DemoAction Add(DemoAction subAction)
        {
            m_subActions.Add(subAction);
            return this;
        }
    }
}
