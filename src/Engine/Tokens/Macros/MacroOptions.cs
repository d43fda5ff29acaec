/*
 * Macro token that renders a parameterised format once for each option whose test passes, and
 * joins the outputs with begin, delimiter and end token lists. The constructor splits the text
 * into name="value" parameters and a braced body, and requires format. The body may hold only
 * option tokens and blank text, and duplicate option names are rejected. Process writes output
 * directly, setting each passing option as the active macro item inside a saved context.
 * GetCSharpCode emits C# with the same control flow, using a numbered counter variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Quest.Schema.Common.Scripter.Engine.Parsers;
using Quest.Schema.Common.Scripter.Interfaces;
using Quest.Shared.Collections;

namespace Quest.Schema.Common.Scripter.Engine.Tokens.Macros
{
  internal class MacroOptions: TemplateToken, IMacroToken
  {
    #region Constant Fields

    /// <summary>
    /// Params takes the leading name="value" pairs. Options takes everything from the next { to the
    /// final } at the end, because .* is greedy and Singleline lets it span lines.
    /// </summary>
    static readonly Regex ms_splitter =
      new Regex(@"^\s*(?<Params>((\w+\s*=\s*\""[^""]*\"")\s*)*)\{(?<Options>.*)\}\s*$",
                RegexOptions.Compiled | RegexOptions.Singleline);

    #endregion

    #region Fields

    readonly IList<MacroOption> m_options;
    readonly IList<TemplateToken> m_format;

    /// <summary>
    /// Begin, end and delimiter default to empty lists so they can be omitted; format has no
    /// default.
    /// </summary>
    IList<TemplateToken> m_begin = NullList<TemplateToken>.Instance;
    IList<TemplateToken> m_end = NullList<TemplateToken>.Instance;
    IList<TemplateToken> m_delimiter = NullList<TemplateToken>.Instance;

    /// <summary>
    /// Static, so counter variable names differ across all instances within generated code.
    /// </summary>
    static int ms_counter;

    #endregion

    #region Constructors

    public MacroOptions(string text, ScripterService service)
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
            case "delimiter":
              m_delimiter = item.Value;
              break;
            case "format":
              m_format = item.Value;
              break;
            case "begin":
              m_begin = item.Value;
              break;
            case "end":
              m_end = item.Value;
              break;
            default:
              throw new Exception(string.Format("Invalid parameter: '{0}'", item.Key));
          }

      if (ReferenceEquals(m_format, null))
        throw new Exception("Parameter 'format' is not found");

      m_options = new List<MacroOption>();

      foreach (var token in TemplateParser.GetTokens(optionsText, service))
        if (token is MacroOption)
          m_options.Add(token as MacroOption);
        else if (token is TokenStaticText)
        {
          // Whitespace between options is allowed; any other text in the body is an error.
          if (((TokenStaticText) token).Text.Trim() != string.Empty)
            throw new Exception("Invalid macro format");
        }
        else
          throw new Exception("Invalid macro format");

      {
        // This dictionary only detects duplicate names, compared case-insensitively, and is then
        // discarded; unnamed options are not checked.
        var options = new Dictionary<string, MacroOption>(m_options.Count);

        foreach (var option in m_options)
          if (option.HasName)
          {
            var name = option.Name.ToLowerInvariant();

            if (options.ContainsKey(name))
              throw new Exception(string.Format("Duplicate option: '{0}'", option.Name));

            options.Add(name, option);
          }
      }
    }

    #endregion

    #region Public Methods

    public override void Process(ScriptContext context)
    {
      // cnt counts passing options starting from -1, so the first pass writes begin and later
      // passes write the delimiter. For example, if only A and C pass out of A, B, C, the output
      // is begin, A, delimiter, C, end.
      var cnt = -1;
      foreach (var option in m_options)
        if (option.Test(context))
        {
          cnt++;
          if (cnt == 0)
            ScriptGenerator.WriteScriptPart(context, m_begin);
          else
            ScriptGenerator.WriteScriptPart(context, m_delimiter);

          // The context is saved before the active item changes and restored in finally, so the
          // next option and the caller see the earlier state.
          context.SaveContext();
          try
          {
            context.ActiveMacroItem = option;
            ScriptGenerator.WriteScriptPart(context, m_format);
          }
          finally
          {
            context.RestoreContext();
          }
        }
      // End is written only if at least one option passed; if none pass, nothing is output.
      if (cnt >= 0)
        ScriptGenerator.WriteScriptPart(context, m_end);
    }

    public override string GetCSharpCode(CSharpCodeContext context)
    {
      var result = new StringBuilder();

      {
        var counter = ++ms_counter;
        // The generated int _options_N starts at -1 and mirrors cnt: ++_options_N == 0 selects
        // begin, otherwise delimiter.
        result.AppendFormat("int _options_{0} = -1;\r\n", counter);
        foreach (var option in m_options)
        {
          result.AppendFormat("if ({0}) {{ if (++_options_{1} == 0) {{", option.GetTestCSharpCode(context), counter);
          result.Append(ScriptGenerator.GenerateScriptPartCSharp(context, m_begin));
          result.Append("} else {");
          result.Append(ScriptGenerator.GenerateScriptPartCSharp(context, m_delimiter));
          result.Append("}");

          foreach (var token in m_format)
            if (token is TokenVariable)
            {
              // Variable tokens in the format are recognised by the text of their generated code.
              // A name lookup becomes a literal write of this option's name, a value lookup
              // becomes the option's own code, and any other variable is rejected.
              if (token.GetCSharpCode(context).IndexOf("MacroExtractor.GetValue(context, \"name\")", StringComparison.CurrentCultureIgnoreCase) >= 0)
                result.AppendFormat("context.Write(\"{0}\");", option.Name);

              else if (token.GetCSharpCode(context).IndexOf("MacroExtractor.GetValue(context, \"value\")", StringComparison.CurrentCultureIgnoreCase) >= 0)
                result.AppendLine(option.GetCSharpCode(context));

              else
                throw new ArgumentException("Invalid macro option");
            }
            else
              result.Append(token.GetCSharpCode(context));
          result.AppendLine("}");
        }
        // The end part is emitted inside a guard, so it runs only when some option passed.
        result.AppendFormat("if (_options_{0} >= 0) {{{1}}}", counter, ScriptGenerator.GenerateScriptPartCSharp(context, m_end));
      }

      return result.ToString();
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

    #endregion
  }
}
