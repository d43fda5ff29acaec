namespace Quest.Schema.Common.Interfaces.Tree.Search
{
    /// <summary>
    /// One level of an object's path
    /// </summary>
    /// <typeparam name="T">Type of the name</typeparam>
    public sealed class SearchLevel<T>
    {
        private readonly T m_index;
        private readonly int m_typeIndex;

        /// <summary>
        /// Creates the level
        /// </summary>
        /// <param name="index">Name at that level</param>
        /// <param name="typeIndex">Type index of the object at that level</param>
        public SearchLevel(T index, int typeIndex)
        {
            m_index = index;
            m_typeIndex = typeIndex;
        }

        /// <summary>
        /// Name at that level
        /// </summary>
        public T Index
        {
            get { return m_index; }
        }

        /// <summary>
        /// Type index of the object at that level
        /// </summary>
        public int TypeIndex
        {
            get { return m_typeIndex; }
        }
    }
}
