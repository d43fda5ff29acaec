/*
 * Returns a named definition from the script context, or null when it is absent, either directly
 * or through generated C# that does the same lookup.
 */
namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
    using System;
    using System.Text.RegularExpressions;

    using Quest.Schema.Common.Scripter.Interfaces;

    internal sealed class DefinitionExtractor : ValueExtractor
    {
        /// <summary>
        /// The whole name must be one or more word characters, so "my.def" or "my-def" is rejected.
        /// </summary>
        private static readonly Regex ms_parser =
            new Regex(@"^(?<Name>\w+)$", RegexOptions.Compiled | RegexOptions.Singleline);
        private readonly string m_name;

        public DefinitionExtractor(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (!ms_parser.IsMatch(name))
            {
                throw new Exception("Invalid definition format");
            }

            // Lowercased once here, so lookups always use the lowercase key. The generated literal
            // can hold this name without escaping, because it contains only word characters.
            m_name = name.ToLowerInvariant();
        }

        public override object GetValue(ScriptContext context)
        {
            object value;

            if (context.Definitions.TryGetValue(m_name, out value))
            {
                return value;
            }

            return null;
        }

        public override string GetCSharpCode(CSharpCodeContext context)
        {
            return string.Format("(context.Definitions.ContainsKey(\"{0}\") ? context.Definitions[\"{0}\"] : null)", m_name);
        }
    }
}
