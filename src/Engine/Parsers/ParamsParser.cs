/*
 * Extracts name="value" pairs from macro parameter text and lower-cases the names. GetParamValues
 * keeps each value as raw text. GetParamTokens runs each value through TemplateParser, so it
 * becomes a token list.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Quest.Schema.Common.Scripter.Interfaces;


namespace Quest.Schema.Common.Scripter.Engine.Parsers
{
  internal static class ParamsParser
  {
    #region Constant Fields

    /// <summary>
    /// A value cannot contain a double quote, because the value group stops at the first closing
    /// quote.
    /// </summary>
    static readonly Regex ms_paramParser =
      new Regex(@"(?<Name>\w+)\s*?=\s*?""(?<Value>[^""]*)""",
                RegexOptions.Compiled | RegexOptions.Singleline);

    #endregion

    #region Public Methods

    public static Dictionary<string, string> GetParamValues(string text)
    {
      var result = new Dictionary<string, string>();

      foreach (Match item in ms_paramParser.Matches(text))
      {
        var name = item.Groups["Name"].Value.ToLowerInvariant();
        var value = item.Groups["Value"].Value;

        // Add throws when a name appears twice, including names that differ only in case, since
        // names are lower-cased first.
        result.Add(name, value);
      }
      return result;
    }

    public static Dictionary<string, List<TemplateToken>> GetParamTokens(string text, ScripterService service)
    {
      var result = new Dictionary<string, List<TemplateToken>>();

      foreach (Match item in ms_paramParser.Matches(text))
      {
        var name = item.Groups["Name"].Value.ToLowerInvariant();
        var value = item.Groups["Value"].Value;

        result.Add(name, new List<TemplateToken>(TemplateParser.GetTokens(value, service)));
      }
      return result;
    }

    #endregion
  }
}
