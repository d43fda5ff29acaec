namespace Quest.Schema.Common.Interfaces.Actions
{
    /// <summary>
    /// Kind of an action
    /// </summary>
    public class ActionInfo
    {
        private readonly int m_index;
        private readonly bool m_ignoreAutoDelimiters;
        private readonly bool m_groupAutoDelimiters;

        /// <summary>
        /// Creates the kind of action
        /// </summary>
        /// <param name="index">Index of the kind</param>
        /// <param name="ignoreAutoDelimiters">No delimiter is written for actions of this kind</param>
        /// <param name="groupAutoDelimiters">Actions of this kind in a row share one delimiter</param>
        public ActionInfo(int index, bool ignoreAutoDelimiters, bool groupAutoDelimiters)
        {
            m_index = index;
            m_ignoreAutoDelimiters = ignoreAutoDelimiters;
            m_groupAutoDelimiters = groupAutoDelimiters;
        }

        /// <summary>
        /// Index of the kind: a blank line stands between actions of different kinds
        /// </summary>
        public int Index
        {
            get { return m_index; }
        }

        /// <summary>
        /// No delimiter is written for actions of this kind
        /// </summary>
        public bool IgnoreAutoDelimiters
        {
            get { return m_ignoreAutoDelimiters; }
        }

        /// <summary>
        /// Actions of this kind in a row share one delimiter
        /// </summary>
        public bool GroupAutoDelimiters
        {
            get { return m_groupAutoDelimiters; }
        }
    }
}
