using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Quest.Schema.Common.Scripter.Engine.Parsers;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Tokens.Macros
{
  internal sealed class MacroPragma : TemplateToken, IMacroItem, IMacroToken
  {
    private enum PragmaTypes
    {
      Print,
      Indent,
      RawData,
      IndentShift
    }

    /// <summary>
    /// A list rather than a dictionary keeps parameter order and allows repeats: a repeated print,
    /// rawdata or indent ends with the last value, while repeated shift factors add up.
    /// </summary>
    private readonly List<KeyValuePair<PragmaTypes, object>> m_values;

    /// <summary>
    /// Matching is case-insensitive, so "ON", "True" and "1" are all true; anything else throws.
    /// </summary>
    private static bool ParseBool(string value)
    {
      switch (value.ToLowerInvariant())
      {
        case "true":
        case "1":
        case "on":
          return true;
        case "false":
        case "0":
        case "off":
          return false;
        default:
          throw new Exception(string.Format("Invalid parameter value: {0}", value));
      }
    }

    /// <summary>
    /// Only the two-character sequences \n and \t become Environment.NewLine and a tab; other
    /// backslashes stay as written.
    /// </summary>
    private static string ParseString(string value)
    {
      return value.Replace(@"\n", Environment.NewLine).Replace(@"\t", "\t");
    }

    public MacroPragma(string text)
    {
      // Empty text is rejected up front, since the parameter list would otherwise be empty.
      if (string.IsNullOrEmpty(text))
      {
        throw new ArgumentNullException("text");
      }

      m_values = new List<KeyValuePair<PragmaTypes, object>>();

      foreach (var param in ParamsParser.GetParamValues(text))
      {
        switch (param.Key)
        {
          case "rawdata":
            m_values.Add(new KeyValuePair<PragmaTypes, object>(PragmaTypes.RawData, ParseBool(param.Value)));
            break;
          case "print":
            m_values.Add(new KeyValuePair<PragmaTypes, object>(PragmaTypes.Print, ParseBool(param.Value)));
            break;
          case "indent":
            m_values.Add(new KeyValuePair<PragmaTypes, object>(PragmaTypes.Indent, ParseString(param.Value)));
            break;
          case "indentshiftfactor":
            // AllowLeadingSign accepts "-1" or "+2" but rejects whitespace, separators and
            // decimals.
            m_values.Add(new KeyValuePair<PragmaTypes, object>(PragmaTypes.IndentShift, int.Parse(param.Value, NumberStyles.AllowLeadingSign)));
            break;
          default:
            throw new Exception(string.Format("Invalid parameter: '{0}'", param.Key));
        }
      }
    }

    public override void Process(ScriptContext context)
    {
      foreach (var item in m_values)
      {
        switch (item.Key)
        {
          case PragmaTypes.Print:
            context.Format.Print = (bool)item.Value;
            break;
          case PragmaTypes.Indent:
            context.Format.Indent = (string)item.Value;
            break;
          case PragmaTypes.RawData:
            context.Format.RawData = (bool)item.Value;
            break;
          case PragmaTypes.IndentShift:
            context.Format.IndentShiftFactor += (int)item.Value;
            break;
        }
      }
    }

    public override string GetCSharpCode(CSharpCodeContext context)
    {
      var result = new StringBuilder();

      foreach (var item in m_values)
      {
        switch (item.Key)
        {
          case PragmaTypes.Print:
            // bool.ToString gives "True" or "False", and lowercasing turns that into a C# literal.
            result.AppendFormat("context.Format.Print = {0};", item.Value.ToString().ToLower());
            break;
          case PragmaTypes.Indent:
            // The indent string is emitted through GetConstantInitCSharp rather than placed raw in
            // the source.
            result.AppendFormat("context.Format.Indent = {0};", ScripterHelper.GetConstantInitCSharp(item.Value));
            break;
          case PragmaTypes.RawData:
            result.AppendFormat("context.Format.RawData = {0};", item.Value.ToString().ToLower());
            break;
          case PragmaTypes.IndentShift:
            result.AppendFormat("context.Format.IndentShiftFactor += {0};", item.Value);
            break;
        }
      }

      // Statements are joined with no separator between them.
      return result.ToString();
    }

    /// <summary>
    /// As a macro item it supplies no values, and its Test always passes.
    /// </summary>
    public object GetValue(ScriptContext context, string name)
    {
      return null;
    }

    public bool Test(ScriptContext context)
    {
      return true;
    }

    public bool ValueExists(string name)
    {
      return false;
    }
  }
}
