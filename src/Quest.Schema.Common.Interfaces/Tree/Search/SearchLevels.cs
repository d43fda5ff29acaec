using System.Collections;
using System.Collections.Generic;

namespace Quest.Schema.Common.Interfaces.Tree.Search
{
    /// <summary>
    /// Levels of an object's path, outermost first
    /// </summary>
    /// <typeparam name="T">Type of the names</typeparam>
    public sealed class SearchLevels<T> : IEnumerable<SearchLevel<T>>
    {
        private static readonly SearchLevels<T> ms_empty = new SearchLevels<T>(0);

        private readonly List<SearchLevel<T>> m_levels = new List<SearchLevel<T>>();
        private readonly int m_beginTreeLevel;

        /// <summary>
        /// Creates an empty path that starts at the tree level
        /// </summary>
        /// <param name="beginTreeLevel">Tree level of the first item</param>
        public SearchLevels(int beginTreeLevel)
        {
            m_beginTreeLevel = beginTreeLevel;
        }

        /// <summary>
        /// The empty path
        /// </summary>
        public static SearchLevels<T> Empty
        {
            get { return ms_empty; }
        }

        /// <summary>
        /// Tree level of the first item
        /// </summary>
        public int BeginTreeLevel
        {
            get { return m_beginTreeLevel; }
        }

        /// <summary>
        /// Tree level of the last item
        /// </summary>
        public int ObjectLevel
        {
            get { return m_beginTreeLevel + m_levels.Count - 1; }
        }

        /// <summary>
        /// Number of levels
        /// </summary>
        public int Count
        {
            get { return m_levels.Count; }
        }

        /// <summary>
        /// The last level, null when there is none
        /// </summary>
        public SearchLevel<T> LastLevel
        {
            get { return m_levels.Count == 0 ? null : m_levels[m_levels.Count - 1]; }
        }

        /// <summary>
        /// Gets the level at the index
        /// </summary>
        /// <param name="index">Index, 0 for the outermost</param>
        public SearchLevel<T> this[int index]
        {
            get { return m_levels[index]; }
        }

        /// <summary>
        /// Adds the next inner level
        /// </summary>
        /// <param name="level">Level</param>
        public void Add(SearchLevel<T> level)
        {
            m_levels.Add(level);
        }

        /// <summary>
        /// Enumerates the levels, outermost first
        /// </summary>
        /// <returns>Enumerator</returns>
        public IEnumerator<SearchLevel<T>> GetEnumerator()
        {
            return m_levels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
