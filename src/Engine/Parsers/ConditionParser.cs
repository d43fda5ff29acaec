/*
 * Turns the condition text of a template IF into a TemplateComparer. Text shaped as value,
 * operator, value becomes an equality, inequality or mask-equality comparer. Its left side is
 * parsed in the Property namespace and its right side in the Constant namespace. Any other text
 * becomes a not-empty test on a single property value. Shared static comparers that answer true or
 * false are also exposed.
 */
using System;
using System.Text.RegularExpressions;

using Quest.Schema.Common.Scripter.Engine.Comparers;
using Quest.Schema.Common.Scripter.Interfaces;


namespace Quest.Schema.Common.Scripter.Engine.Parsers
{
  internal static class ConditionParser
  {
    #region Constant Fields

    static readonly TemplateComparer ms_comparerTrue = new ComparerStatic(true);
    static readonly TemplateComparer ms_comparerFalse = new ComparerStatic(false);
    /// <summary>
    /// Operands allow word characters, brackets, colons and dots, and the operator is two or three
    /// of the characters !=&amp;|. For example, Flags=&amp;=Mask splits into Flags, =&amp;= and
    /// Mask.
    /// </summary>
    static readonly Regex ms_cond =
      new Regex(@"^\s*(?<Value1>[\w\[\]\:\.]+)\s*?(?<Operator>[!=&|]{2,3})\s*?(?<Value2>[\w\[\]\:\.]+)\s*$",
                RegexOptions.Compiled | RegexOptions.Singleline);

    #endregion

    #region Properties

    public static TemplateComparer ComparerTrue
    {
      get
      {
        return ms_comparerTrue;
      }
    }

    public static TemplateComparer ComparerFalse
    {
      get
      {
        return ms_comparerFalse;
      }
    }

    #endregion

    #region Public Methods

    public static TemplateComparer ParseCondition(string text, ScripterService service)
    {
      if (String.IsNullOrEmpty(text))
        throw new ArgumentNullException("text");

      // IF <value1><operator><value2> <IF BLOCK> ELSE <ELSE BLOCK> ENDIF
      if (ms_cond.IsMatch(text))
      {
        var match = ms_cond.Match(text);

        var value1 = ValueParser.ParseValue(match.Groups["Value1"].Value, ValueNamespaces.Property, service);
        var value2 = ValueParser.ParseValue(match.Groups["Value2"].Value, ValueNamespaces.Constant, service);
        var compOp = match.Groups["Operator"].Value;

        switch (compOp)
        {
          case "==":
            return new ComparerEqual(value1, value2);
          case "!=":
            return new ComparerNotEqual(value1, value2);
          case "=&=":
            return new ComparerMaskEqual(value1, value2);
        }

        // Operators that fit the pattern but are not handled above, such as && or ||, reach this
        // throw.
        throw new Exception(string.Format("Invalid compare operator: {0}", compOp));
      }

      return new ComparerNotEmpty(ValueParser.ParseValue(text, ValueNamespaces.Property, service));
    }

    #endregion
  }
}
