using System.Collections.Generic;
using System.Linq;

namespace Quest.Shared.Collections
{
    /// <summary>
    /// Helpers for collections
    /// </summary>
    public static class CollectionHelper
    {
        /// <summary>
        /// Tells whether both sequences hold equal items in the same order
        /// </summary>
        /// <typeparam name="T">Type of the items</typeparam>
        /// <param name="one">First sequence</param>
        /// <param name="other">Second sequence</param>
        /// <returns>True when the items are equal by order</returns>
        public static bool EqualsByItems<T>(IEnumerable<T> one, IEnumerable<T> other)
        {
            if (ReferenceEquals(one, other))
                return true;
            if (ReferenceEquals(one, null) || ReferenceEquals(other, null))
                return false;
            return one.SequenceEqual(other);
        }
    }
}
