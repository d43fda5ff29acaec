/*
 * Two-value comparer that only passes true as the third argument to its base constructor.
 */
namespace Quest.Schema.Common.Scripter.Engine.Comparers
{
    using Quest.Schema.Common.Scripter.Interfaces;

    internal class ComparerNotEqual : Comparer2Values
    {
        public ComparerNotEqual(ValueExtractor value1, ValueExtractor value2)
            : base(value1, value2, true)
        {
        }
    }
}
