/*
 * Macro token that binds a name to the output of a token list in the script context's Definitions.
 * The constructor accepts only the name and value parameters and requires both. Process renders
 * the value tokens and stores the result, and GetCSharpCode emits the matching assignment. As a
 * macro item, it answers name and value lookups, and its Test always passes.
 */
using System;
using System.Collections.Generic;

using Quest.Schema.Common.Scripter.Engine.Parsers;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Tokens.Macros
{
  internal class MacroDefine: TemplateToken, IMacroItem, IMacroToken
  {
    #region Fields

    readonly string m_name = string.Empty;
    private readonly IList<TemplateToken> m_valueTokens;

    #endregion

    #region Constructors

    public MacroDefine(string text, ScripterService service)
    {
      if (String.IsNullOrEmpty(text))
        throw new ArgumentNullException("text");

      foreach (var item in ParamsParser.GetParamValues(text))
        switch (item.Key)
        {
          case "name":
            // The name is trimmed and lower-cased, so the Definitions key does not depend on how
            // the template spelled it.
            m_name = item.Value.Trim().ToLowerInvariant();
            break;
          case "value":
            m_valueTokens = new List<TemplateToken>(TemplateParser.GetTokens(item.Value, service));
            break;
          default:
            throw new Exception(string.Format("Invalid parameter: '{0}'", item.Key));
        }

      // Both checks run after the loop because the parameters may appear in any order.
      if (String.IsNullOrEmpty(m_name))
        throw new Exception("Parameter 'name' is not found");

      if (ReferenceEquals(m_valueTokens, null))
        throw new Exception("Parameter 'value' is not found");
    }

    #endregion

    #region Properties

    public string Name
    {
      get
      {
        return m_name;
      }
    }

    #endregion

    #region Public Methods

    public override void Process(ScriptContext context)
    {
      var value = ScriptGenerator.GenerateScriptPart(context, m_valueTokens);

      // The indexer overwrites an earlier definition with the same name instead of failing.
      context.Definitions[m_name] = value;
    }

    public override string GetCSharpCode(CSharpCodeContext context)
    {
      try
      {
        return
          string.Format(
            "context.Definitions[\"{0}\"] = {1};", m_name,
            ScriptGenerator.GenerateScriptPartValueCSharp(context, m_valueTokens));
      }

      finally
      {
        // Cleared in finally so the inline flag is off for whatever token is generated next, even
        // if generation throws.
        context.InlineToken = false;
      }
    }

    public bool ValueExists(string name)
    {
      switch (name.ToLowerInvariant())
      {
        case "name":
        case "value":
          return true;
      }

      return false;
    }

    public object GetValue(ScriptContext context, string name)
    {
      switch (name.ToLowerInvariant())
      {
        case "name":
          return m_name;
        case "value":
          // The value is rendered again on each lookup, so it reflects the current context rather
          // than a stored result.
          return ScriptGenerator.GenerateScriptPart(context, m_valueTokens);
      }

      throw new Exception(string.Format("Invalid macro value: '{0}'", name));
    }

    public bool Test(ScriptContext context)
    {
      return true;
    }

    #endregion
  }
}
