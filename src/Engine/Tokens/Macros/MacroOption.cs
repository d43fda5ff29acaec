/*
 * One option inside a macro. It is built from a parameter string that carries an optional name, a
 * required condition, a required value and an optional default; the value and default are parsed
 * into token lists. It cannot be processed on its own, because Process throws. The enclosing macro
 * instead uses Test, GetValue, GetCSharpCode or GetTestCSharpCode. The value is used when the
 * condition holds, otherwise the default if one is present. Test and GetTestCSharpCode also count
 * a non-empty default as passing when the PrintDefaults option is on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Quest.Schema.Common.Scripter.Interfaces;
using Quest.Schema.Common.Scripter.Engine.Comparers;
using Quest.Schema.Common.Scripter.Engine.Parsers;

namespace Quest.Schema.Common.Scripter.Engine.Tokens.Macros
{
    class MacroOption: TemplateToken, IMacroItem, IMacroToken
    {
        #region Fields --------------------------------------------------------

        // Условие
        private readonly TemplateComparer m_condition;

        // Значение
        private readonly IList<TemplateToken> m_value;

        // Значение по умолчанию
        private readonly IList<TemplateToken> m_default;

        // Имя опции
        private readonly string m_name = string.Empty;
        #endregion Fields

        #region Constructors --------------------------------------------------

        public MacroOption(string text, ScripterService service)
        {
            // An empty or null parameter string is rejected before parsing, since condition and
            // value are mandatory.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }
            //
            // Разбираем параметры
            foreach (var param in ParamsParser.GetParamValues(text))
            {
                // Parameter keys are matched exactly and case-sensitively. Any other key throws,
                // and a repeated key overwrites the earlier one.
                switch (param.Key)
                {
                    case "name":
                        // The name is trimmed; when it is absent it stays empty and HasName
                        // reports false.
                        m_name = param.Value.Trim();
                        break;
                    //
                    case "condition":
                        // The condition is parsed once here into a comparer that is reused by
                        // every test.
                        m_condition = ConditionParser.ParseCondition(param.Value, service);
                        break;
                    //
                    case "value":
                        m_value = new List<TemplateToken>(TemplateParser.GetTokens(param.Value, service));
                        break;
                    //
                    case "default":
                        m_default = new List<TemplateToken>(TemplateParser.GetTokens(param.Value, service));
                        break;
                    //
                    default:
                        throw new Exception(string.Format("Invalid parameter: '{0}'", param.Key));
                }
            }
            //
            if (object.ReferenceEquals(m_condition, null))
            {
                throw new Exception("Parameter 'condition' is not found");
            }

            if (object.ReferenceEquals(m_value, null))
            {
                throw new Exception("Parameter 'value' is not found");
            }
        }
        #endregion Constructors

        #region Properties ----------------------------------------------------

        public string Name
        {
            [DebuggerStepThrough]
            get
            {
                return m_name;
            }
        }

        public bool HasName
        {
            [DebuggerStepThrough]
            get
            {
                return !string.IsNullOrEmpty(m_name);
            }
        }

        #endregion Properties

        #region ITemplateElement Members --------------------------------------
        
        public override void Process(ScriptContext context)
        {
            // An option only has meaning through its macro, so processing it directly as a
            // stand-alone token is an error.
            throw new Exception("Invalid macro usage");
        }
    
        public override string GetCSharpCode(CSharpCodeContext context)
        {
            StringBuilder builder = new StringBuilder();
            //
            builder.AppendFormat("if ({0})", m_condition.GetCSharpCode(context));
            builder.AppendLine("{");
            builder.Append(ScriptGenerator.GenerateScriptPartCSharp(context, m_value));
            builder.AppendLine("}");
            //
            if (!object.ReferenceEquals(m_default, null) && m_default.Count > 0)
            {
                builder.AppendLine("else");
                builder.AppendLine("{");
                builder.Append(ScriptGenerator.GenerateScriptPartCSharp(context, m_default));
                builder.AppendLine("}");
            }
            return builder.ToString();
        }

        internal string GetTestCSharpCode(CSharpCodeContext context)
        {
            if (!object.ReferenceEquals(m_default, null) && m_default.Count > 0)
            {
                // Example: a condition that generates "x" and a non-empty default give "x ||
                // context.Options.PrintDefaults", matching what Test checks at run time.
                return string.Format("{0} || context.Options.PrintDefaults", m_condition.GetCSharpCode(context));
            }
            return m_condition.GetCSharpCode(context);
        }
        #endregion ITemplateElement Members

        #region IMacroItem Members --------------------------------------------
        
        public bool ValueExists(string name)
        {
            // Names are compared case-insensitively. The three names accepted here are the same
            // three that GetValue handles.
            switch (name.ToLowerInvariant())
            {
                case "has_name":
                case "name":
                case "value":
                    return true;
                default:
                    return false;
            }
        }

        public object GetValue(ScriptContext context, string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "has_name":
                    return HasName;
                //
                case "name":
                    return Name;
                //
                case "value":
                    // The chosen token list is rendered into a separate string buffer through
                    // GenerateScriptPart and returned as text. Null comes back when the condition
                    // fails and there is no non-empty default.
                    if (m_condition.Test(context))
                    {
                        return ScriptGenerator.GenerateScriptPart(context, m_value);
                    }
                    else if (!object.ReferenceEquals(m_default, null) && m_default.Count > 0)
                    {
                        return ScriptGenerator.GenerateScriptPart(context, m_default);
                    }
                    //
                    return null;
                //
                default:
                    throw new Exception(string.Format("Invalid macro value: '{0}'", name));
            }
        }

        public bool Test(ScriptContext context)
        {
            // Test passes when the condition holds, or when PrintDefaults is on and a non-empty
            // default exists.
            if (m_condition.Test(context))
            {
                return true;
            }
            //
            return context.Options.PrintDefaults && (!object.ReferenceEquals(m_default, null) && m_default.Count > 0);
        }
        #endregion IMacroItem Members
    }
}
