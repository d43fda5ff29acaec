namespace Quest.Schema.Common.Scripter.Engine.Tokens
{
    using System;

    using Quest.Schema.Common.Scripter.Engine.Parsers;
    using Quest.Schema.Common.Scripter.Interfaces;
    using Quest.Shared.Utils;

    /// <summary>
    /// Variable token
    /// </summary>
    public class TokenVariable : TemplateToken
    {
        private readonly ValueExtractor m_valueExtractor;

        /// <summary>
        /// Writes value into result script
        /// </summary>
        /// <param name="context">Script context</param>
        /// <param name="value">Value to write</param>
        public static void WriteValue(ScriptContext context, object value)
        {
            // A null value writes nothing at all, so a missing value leaves an empty spot in the
            // script.
            if (ReferenceEquals(value, null))
            {
                return;
            }

            // Byte arrays go out as hex text rather than their type name, which ToString would
            // give.
            if (value is byte[])
            {
                context.Write(StringHelper.HexProcessor.ToHex((byte[])value, true));
            }
            else
            {
                context.Write(value.ToString());
            }
        }

        /// <summary>
        /// Initializes token
        /// </summary>
        /// <param name="name">Variable name</param>
        /// <param name="service">Called service to validate</param>
        public TokenVariable(string name, ScripterService service)
        {
            // An empty name is refused too, not only null.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // The name is parsed once, here, in the property namespace, so a bad name fails while
            // the template is built rather than on each Process.
            m_valueExtractor = ValueParser.ParseValue(
                name, ValueNamespaces.Property, service);
        }

        /// <summary>
        /// Processes token in current context and writes result into scripter
        /// </summary>
        /// <param name="context">Script context</param>
        public override void Process(ScriptContext context)
        {
            object value = m_valueExtractor.GetValue(context);
            WriteValue(context, value);
        }

        /// <summary>
        /// Gets compilable C# code representing instance in the runtime
        /// </summary>
        /// <param name="context">Context of compilation</param>
        /// <returns>C# code</returns>
        public override string GetCSharpCode(CSharpCodeContext context)
        {
            // An inline token must yield a bare expression that can be embedded; otherwise a whole
            // statement is emitted that calls WriteValue, so compiled output writes the same text
            // as Process.
            if (context.InlineToken)
            {
                return m_valueExtractor.GetCSharpCode(context);
            }

            return string.Format(
                "TokenVariable.WriteValue(context, {0});",
                m_valueExtractor.GetCSharpCode(context));
        }
    }
}
