/*
 * Token for literal template text, written as is at run time or emitted as a C# string literal.
 */
using System;

using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Tokens
{
  internal class TokenStaticText: TemplateToken
  {
    #region Fields

    readonly string m_text;

    #endregion

    #region Constructors

    public TokenStaticText(string text)
    {
      // The two-character sequences backslash-t and backslash-n become a real tab and a real
      // newline; other backslash pairs are left unchanged.
      m_text = text.Replace("\\t", "\t").Replace("\\n", "\n");
    }

    #endregion

    #region Properties

    public string Text
    {
      get
      {
        return m_text;
      }
    }

    #endregion

    #region Public Methods

    public override void Process(ScriptContext context)
    {
      context.Write(m_text);
    }

    public override string GetCSharpCode(CSharpCodeContext context)
    {
      // In inline mode, only the literal expression is returned, for embedding in a larger
      // expression, instead of a Write statement.
      if (context.InlineToken)
        return ScripterHelper.GetConstantInitCSharp(m_text);

      return string.Format("context.Write({0});", ScripterHelper.GetConstantInitCSharp(m_text));
    }

    #endregion
  }
}
