/*
 * Macro token that renders its format for the first case whose test passes, like a switch
 * statement. The constructor takes only a format parameter and a braced body holding case tokens
 * and blank text. Process stops after the first matching case and sets it as the active macro item
 * inside a saved context. GetCSharpCode emits an if / else-if chain with the format inlined for
 * each case.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using Quest.Schema.Common.Scripter.Engine.Parsers;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Tokens.Macros
{
  internal sealed class MacroSwitch: TemplateToken, IMacroToken
  {
    #region Constant Fields

    /// <summary>
    /// Same split as in MacroOptions: leading name="value" pairs, then a braced body that runs to
    /// the final }.
    /// </summary>
    static readonly Regex ms_splitter =
      new Regex(@"^\s*(?<Params>((\w+\s*=\s*\""[^""]*\"")\s*)*)\{(?<Options>.*)\}\s*$",
                RegexOptions.Compiled | RegexOptions.Singleline);

    #endregion

    #region Fields

    readonly IList<MacroCase> m_options;
    readonly IList<TemplateToken> m_format;

    #endregion

    #region Constructors

    public MacroSwitch(string text, ScripterService service)
    {
      if (String.IsNullOrEmpty(text))
        throw new ArgumentNullException("text");

      if (!ms_splitter.IsMatch(text))
        throw new Exception("Invalid macro format");

      var match = ms_splitter.Match(text);
      var paramsText = match.Groups["Params"].Value;
      var optionsText = match.Groups["Options"].Value;

      if (!String.IsNullOrEmpty(paramsText))
        foreach (var item in ParamsParser.GetParamTokens(paramsText, service))
          switch (item.Key)
          {
            case "format":
              m_format = item.Value;
              break;
            default:
              throw new Exception(string.Format("Invalid parameter: '{0}'", item.Key));
          }

      // Format is required, so text with no parameters fails here.
      if (ReferenceEquals(m_format, null))
        throw new Exception("Parameter 'format' is not found");

      m_options = new List<MacroCase>();

      foreach (var token in TemplateParser.GetTokens(optionsText, service))
        if (token is MacroCase)
          m_options.Add(token as MacroCase);
        else if (token is TokenStaticText)
        {
          // Only whitespace may separate cases.
          if (((TokenStaticText) token).Text.Trim() != string.Empty)
            throw new Exception("Invalid macro format");
        }
        else
          throw new Exception("Invalid macro format");
    }

    #endregion

    #region Public Methods

    public override void Process(ScriptContext context)
    {
      foreach (var option in m_options)
        if (option.Test(context))
        {
          context.SaveContext();
          try
          {
            context.ActiveMacroItem = option;

            ScriptGenerator.WriteScriptPart(context, m_format);
            // The break sits inside try, so finally still restores the context before the loop
            // exits; later cases are never tested.
            break;
          }
          finally
          {
            context.RestoreContext();
          }
        }
    }

    public override string GetCSharpCode(CSharpCodeContext context)
    {
      var result = new StringBuilder();

      {
        var isFirst = true;
        foreach (var option in m_options)
        {
          // Every case after the first gets an else prefix, so at most one case body runs in
          // generated code, matching the break in Process.
          if (!isFirst)
            result.Append("else ");
          result.AppendFormat("if ({0}) {{", option.GetTestCSharpCode(context));
          // Variable tokens whose code reads the macro value are replaced by the case's own code;
          // all other tokens, including other variables, are emitted as generated.
          foreach (var token in m_format)
            if (token is TokenVariable && token.GetCSharpCode(context).IndexOf("MacroExtractor.GetValue(context, \"value\")", StringComparison.CurrentCultureIgnoreCase) >= 0)
              result.Append(option.GetCSharpCode(context));
            else
              result.Append(token.GetCSharpCode(context));
          result.AppendLine("}");
          isFirst = false;
        }
      }

      return result.ToString();
    }

    public bool ValueExists(string name)
    {
      switch (name.ToLowerInvariant())
      {
        // Only value is answered here, whereas MacroOptions also answers name.
        case "value":
          return true;
      }

      return false;
    }

    #endregion
  }
}
