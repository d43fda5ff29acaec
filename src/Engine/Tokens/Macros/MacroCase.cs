/*
 * A case macro item built from a parameter string that must hold exactly the keys "condition" and
 * "value". The condition is parsed into a TemplateComparer and the value into a list of template
 * tokens. At run time only the "value" name is exposed: GetValue tests the condition and returns
 * the generated script part, or null when the test fails. Process throws, so the item is used
 * through GetValue, Test or code generation. GetCSharpCode wraps every token's code in an if block
 * on the condition, and GetTestCSharpCode emits only the condition expression.
 */
namespace Quest.Schema.Common.Scripter.Engine.Tokens.Macros
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using Quest.Schema.Common.Scripter.Engine.Parsers;
    using Quest.Schema.Common.Scripter.Interfaces;

    internal class MacroCase : TemplateToken, IMacroItem, IMacroToken
    {
        private readonly TemplateComparer m_condition;
        private readonly IList<TemplateToken> m_valueTrue;

        public MacroCase(string text, ScripterService service)
        {
            // Null or empty text is rejected before any parsing is attempted.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }

            // Parameter keys are matched case-sensitively here, so "Condition" falls to the
            // default branch and throws, unlike the case-insensitive name lookups in ValueExists
            // and GetValue.
            foreach (KeyValuePair<string, string> kvp in ParamsParser.GetParamValues(text))
            {
                switch (kvp.Key)
                {
                    case "condition":
                        {
                            m_condition = ConditionParser.ParseCondition(kvp.Value, service);
                            break;
                        }
                    case "value":
                        {
                            m_valueTrue = new List<TemplateToken>(TemplateParser.GetTokens(kvp.Value, service));
                            break;
                        }
                    default:
                        {
                            throw new Exception(string.Format("Invalid parameter: '{0}'", kvp.Key));
                        }
                }
            }

            // Both presence checks run after the loop because the parameters may appear in any
            // order within the text.
            if (ReferenceEquals(m_condition, null))
            {
                throw new Exception("Parameter 'condition' is not found");
            }
            if (ReferenceEquals(m_valueTrue, null))
            {
                throw new Exception("Parameter 'value' is not found");
            }
        }

        public override void Process(ScriptContext context)
        {
            // A case macro has no output of its own, so writing it directly as a token is treated
            // as misuse.
            throw new InvalidOperationException("Invalid macro usage");
        }

        public override string GetCSharpCode(CSharpCodeContext context)
        {
            StringBuilder builder = new StringBuilder();

            // The condition's C# expression goes inside the if, and each token's code is written
            // on its own line between the braces.
            builder.AppendFormat("if ({0})\r\n", m_condition.GetCSharpCode(context));
            builder.AppendLine("{");
            foreach (TemplateToken token in m_valueTrue)
            {
                builder.AppendLine(token.GetCSharpCode(context));
            }
            builder.AppendLine("}");

            return builder.ToString();
        }

        internal string GetTestCSharpCode(CSharpCodeContext context)
        {
            return m_condition.GetCSharpCode(context);
        }

        public bool ValueExists(string name)
        {
            // Lowercasing makes "Value" and "VALUE" match; a null name throws from
            // ToLowerInvariant.
            switch (name.ToLowerInvariant())
            {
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
                case "value":
                    {
                        // The condition is re-evaluated on every call, so the result follows the
                        // current context rather than a cached answer.
                        if (m_condition.Test(context))
                        {
                            return ScriptGenerator.GenerateScriptPart(context, m_valueTrue);
                        }
                        return null;
                    }
                default:
                    throw new Exception(string.Format("Invalid macro value: '{0}'", name));
            }
        }

        public bool Test(ScriptContext context)
        {
            return m_condition.Test(context);
        }
    }
}
