/*
 * Equality comparer built from two value extractors; it passes false as the third base argument
 * and inherits all its logic from Comparer2Values.
 */
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Comparers
{
  internal class ComparerEqual: Comparer2Values
  {
    #region Constructors

    public ComparerEqual(ValueExtractor value1, ValueExtractor value2)
      : base(value1, value2, false)
    {
    }

    #endregion
  }
}
