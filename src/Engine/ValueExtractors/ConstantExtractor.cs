/*
 * Resolves a constant name once, at construction, through the service and returns that value on
 * every evaluation. GetCSharpCode turns the value back into a C# expression for generated code.
 */
using System;
using System.Text.RegularExpressions;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Scripter.Interfaces;
using Quest.Shared.Reflection;

namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
    sealed class ConstantExtractor : ValueExtractor
    {
        private readonly string m_name;
        private readonly object m_value;

        /// <summary>
        /// Accepts only a single run of word characters, so dotted or spaced names fail.
        /// </summary>
        private static readonly Regex ms_parser = new Regex(@"^(?<Name>\w+)$", RegexOptions.Singleline | RegexOptions.Compiled);

        public ConstantExtractor(string name, ScripterService service)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            if (!ms_parser.IsMatch(name))
                throw new Exception("Invalid constant format");

            // 'null' in any letter case yields a null value without asking the service. For any
            // other name, a null from the service is treated as not found.
            if (name.ToLower() == "null")
            {
                m_value = null;
                return;
            }

            m_value = service.GetConstant(name);
            if (ReferenceEquals(m_value, null))
                throw new Exception(String.Format("Constant '{0}' not found", name));

            m_name = name;
        }

        public override object GetValue(ScriptContext context)
        {
            return m_value;
        }

        public override string GetCSharpCode(CSharpCodeContext context)
        {
            if (m_value == null)
                return "null";

            Type type = m_value.GetType();

            if (type == typeof(string))
            {
                if (String.IsNullOrEmpty((string)m_value))
                    return "string.Empty";
                // Emits a verbatim literal with quotes doubled, so the text say"hi" becomes
                // @"say""hi""".
                return String.Format("@\"{0}\"", ((string)m_value).Replace("\"", "\"\""));
            }
            if (type == typeof(Int32) || (type == typeof(Int16) || type == typeof(byte)))
                return String.Format("{0}", m_value);

            // bool.ToString gives True or False, and lower-casing turns them into the C# keywords.
            if (type == typeof(bool))
                return m_value.ToString().ToLower();

            if (type == typeof(char))
                return String.Format("'{0}'", (char)m_value);

            // Emits the full type name followed by the value's ToString form.
            if (type.IsEnum)
                return String.Format("{0}.{1}", ReflectionHelper.GetTypeFullCodeName(type), m_value);

            // Search level values go to the code context together with the constant name, and the
            // context produces the expression to emit.
            if (type == typeof(SearchLevel<string>))
                return context.GetConstant(m_value, m_name);

            if (type == typeof(SearchLevels<string>))
            {
                if (SearchLevels<string>.Empty.Equals(m_value))
                    return "SearchLevels<string>.Empty";
                return context.GetConstant(m_value, m_name);
            }
            // Generic types whose direct base is ActionInfo map by their text to
            // ScriptActions.Infos members. The three listed names get mixed-case member names, and
            // any other text is used unchanged.
            if (type.IsGenericType && type.BaseType.FullName == "Quest.Schema.Common.Interfaces.Actions.ActionInfo")
            {
                if (m_value.ToString() == "ALTER")
                    return "ScriptActions.Infos.Alter";
                if (m_value.ToString() == "DROP")
                    return "ScriptActions.Infos.Drop";
                if (m_value.ToString() == "CREATE")
                    return "ScriptActions.Infos.Create";
                return String.Format("ScriptActions.Infos.{0}", m_value);
            }


            // A value of any other type cannot be emitted, so code generation stops here.
            throw new ApplicationException(String.Format("Unknown constant type '{0}' detected", ReflectionHelper.GetTypeFullCodeName(type)));
        }
    }
}
