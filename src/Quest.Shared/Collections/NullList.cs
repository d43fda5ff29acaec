using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quest.Shared.Collections
{
    /// <summary>
    /// Empty read-only list
    /// </summary>
    /// <typeparam name="T">Type of the items</typeparam>
    public static class NullList<T>
    {
        private static readonly IList<T> ms_instance = new ReadOnlyCollection<T>(new T[0]);

        /// <summary>
        /// Gets the empty read-only list
        /// </summary>
        public static IList<T> Instance
        {
            get { return ms_instance; }
        }
    }
}
