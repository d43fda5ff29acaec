/*
 * Compares two extracted values in one of two ways: Test evaluates them now, and GetCSharpCode
 * emits C# text that calls the same helper. Both pass the invert and mask flags to
 * ScripterHelper.CompareValues, so interpreted and generated code agree. Subclasses choose the
 * flags through the constructor and the protected mask field.
 */
using System;
using Quest.Schema.Common.Scripter.Engine;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Comparers {

    internal abstract class Comparer2Values: TemplateComparer
    {
        private readonly ValueExtractor m_value1;
        private readonly ValueExtractor m_value2;
        private readonly bool m_invertResult;
        /// <summary>
        /// Starts false. A derived constructor may set it after the base constructor has run, and
        /// Test and GetCSharpCode read it on every call.
        /// </summary>
        protected bool m_mask;

        protected Comparer2Values(ValueExtractor value1, ValueExtractor value2, bool invertResult)
        {
            if (object.ReferenceEquals(value1, null)) {
                throw new ArgumentNullException("value1");
            }
            if (object.ReferenceEquals(value2, null)) {
                throw new ArgumentNullException("value2");
            }
            m_value1 = value1;
            m_value2 = value2;
            m_invertResult = invertResult;
            m_mask = false;
        }

        public sealed override bool Test(ScriptContext context)
        {
            object value1 = m_value1.GetValue(context);
            object value2 = m_value2.GetValue(context);
            return ScripterHelper.CompareValues(value1, value2, m_invertResult, m_mask);
        }

        public override string GetCSharpCode(CSharpCodeContext context)
        {
            return string.Format("ScripterHelper.CompareValues({0}, {1}, {2}, {3})",
                m_value1.GetCSharpCode(context),
                m_value2.GetCSharpCode(context),
                m_invertResult.ToString().ToLower(),
                m_mask.ToString().ToLower());
        }
    }
}
