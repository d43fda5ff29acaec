/*
 * Builds a non-inverted comparison with the mask flag set, so ScripterHelper.CompareValues
 * receives mask true.
 */
using Quest.Schema.Common.Scripter.Engine;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Comparers {

    internal class ComparerMaskEqual: Comparer2Values
    {
        public ComparerMaskEqual(ValueExtractor value1, ValueExtractor value2): base(value1, value2, false)
        {
            m_mask = true;
        }
    }
}
