namespace Quest.Schema.Common.Interfaces.Tree.Search.TreeLevels
{
    /// <summary>
    /// Level of the object tree
    /// </summary>
    public class LevelInfo
    {
        private readonly int m_index;

        /// <summary>
        /// Creates the level info
        /// </summary>
        /// <param name="index">Index of the level</param>
        public LevelInfo(int index)
        {
            m_index = index;
        }

        /// <summary>
        /// Index of the level
        /// </summary>
        public int Index
        {
            get { return m_index; }
        }
    }
}
