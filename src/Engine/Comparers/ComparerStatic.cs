/*
 * A condition whose result is fixed when it is built: Test returns it unchanged, and GetCSharpCode
 * writes it as a C# literal.
 */
using System;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Comparers
{
    sealed class ComparerStatic: TemplateComparer
    {
        private readonly bool m_value;

        public ComparerStatic(bool value)
        {
            m_value = value;
        }

        public override bool Test(ScriptContext context)
        {
            return m_value;
        }

        public override string GetCSharpCode(CSharpCodeContext context)
        {
            // bool.ToString gives "True" or "False", which are not C# keywords. Lower-casing turns
            // them into the literals true and false.
            return m_value.ToString().ToLower();
        }
    }
}
