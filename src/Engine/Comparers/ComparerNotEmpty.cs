/*
 * Checks that a value is not empty. The wrapped extractor reads the value from the script context,
 * and ScripterHelper.CompareNotEmpty decides the result. For compiled templates, the same check is
 * written out as C# text.
 */
using System;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Comparers
{
    /// <summary>
    /// Проверка, что значение не является пустым
    /// </summary>
    sealed class ComparerNotEmpty: TemplateComparer
    {
        #region Fields --------------------------------------------------------

        // Значение для сравнения
        private readonly ValueExtractor m_value;
        #endregion Fields

        #region Constructor ---------------------------------------------------

        /// <summary>
        /// Создаёт экземпляр, с указаним значения для сравнения
        /// </summary>
        /// <param name="value">Значение для сравнения</param>
        public ComparerNotEmpty(ValueExtractor value)
        {
            // The extractor is used by both Test and GetCSharpCode, so it is required here rather
            // than checked on every call.
            if (object.ReferenceEquals(value, null))
            {
                throw new ArgumentNullException("value");
            }
            //
            m_value = value;
        }
        #endregion Constructor

        #region ITestCondition Members ----------------------------------------

        public override bool Test(ScriptContext context)
        {
            object value = m_value.GetValue(context);
            return ScripterHelper.CompareNotEmpty(value);
        }

        public override string GetCSharpCode(CSharpCodeContext context)
        {
            // The emitted call is the one Test makes, with the extractor's C# expression as its
            // argument. This keeps compiled and interpreted templates in agreement.
            return string.Format("ScripterHelper.CompareNotEmpty({0})", m_value.GetCSharpCode(context));
        }
        #endregion ITestCondition Members
    }
}
