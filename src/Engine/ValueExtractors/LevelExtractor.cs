/*
 * Resolves a tree level name to its index once, at construction, through service.TryGetTreeLevel.
 * It then returns that same integer for every context and emits it as an integer literal in
 * generated code. The name must be a single word, and an unknown level throws while the expression
 * is being parsed, not when the script runs.
 */
using System;
using System.Text.RegularExpressions;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
  internal class LevelExtractor : ValueExtractor
  {
    private readonly int m_value;

    #region private static readonly Regex ms_parser = "^(?<Name>\\w+)$"

    private static readonly Regex ms_parser =
      new Regex(@"^(?<Name>\w+)$", RegexOptions.Compiled | RegexOptions.Singleline);

    #endregion

    public LevelExtractor(string name, ScripterService service)
    {
      if (string.IsNullOrEmpty(name))
      {
        throw new ArgumentNullException("name");
      }

      // Rejects names with anything other than word characters, such as dots or spaces.
      if (!ms_parser.IsMatch(name))
      {
        throw new Exception("Invalid type format");
      }

      Quest.Schema.Common.Interfaces.Tree.Search.TreeLevels.LevelInfo info;

      if (!service.TryGetTreeLevel(name, out info))
      {
        throw new Exception(string.Format(@"Invalid level value: '{0}'", name));
      }

      m_value = info.Index;
    }

    public override object GetValue(ScriptContext context)
    {
      return m_value;
    }

    public override string GetCSharpCode(CSharpCodeContext context)
    {
      // The stored index is written as a plain integer literal, e.g. "3".
      return m_value.ToString();
    }
  }
}
