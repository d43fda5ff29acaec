/*
 * An if/else token. The condition is parsed into a comparer, and each branch body is parsed into
 * its own token list. Process tests the comparer against the context and runs the tokens of one
 * branch. GetCSharpCode emits a C# if statement with the code of each branch, adding an else block
 * only when the false branch has tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Quest.Schema.Common.Scripter.Interfaces;
using Quest.Schema.Common.Scripter.Engine.Comparers;
using Quest.Schema.Common.Scripter.Engine.Parsers;
using Quest.Shared.Collections;

namespace Quest.Schema.Common.Scripter.Engine.Tokens
{
    class TokenCondition: TemplateToken
    {
        #region Fields --------------------------------------------------------

        // Условие
        private readonly TemplateComparer m_comparer;

        // Список элементов для условия = Истина
        private readonly IList<TemplateToken> m_tokensTrue = NullList<TemplateToken>.Instance;

        // Список элементов для условия = Ложь
        private readonly IList<TemplateToken> m_tokensFalse = NullList<TemplateToken>.Instance;
        #endregion Fields

        #region Constructor ---------------------------------------------------

        /// <summary>
        /// Создаёт экземпляр с указанием условия, строки токенов для истинного и ложного состояния условия
        /// </summary>
        /// <param name="condition">Условие</param>
        /// <param name="trueBody">Текст токена для истинного условия</param>
        /// <param name="falseBody">Текст токена для ложного условия</param>
        /// <param name="service">Сервис</param>
        public TokenCondition(string condition, string trueBody, string falseBody, ScripterService service)
        {
            // An empty or null condition is rejected; a condition is required to choose a branch.
            if (string.IsNullOrEmpty(condition))
            {
                throw new ArgumentNullException("condition");
            }
            //
            m_comparer = ConditionParser.ParseCondition(condition, service);
            //
            if (trueBody != string.Empty)
            {
            m_tokensTrue = new List<TemplateToken>();
            //
            foreach (TemplateToken token in TemplateParser.GetTokens(trueBody, service))
            {
                m_tokensTrue.Add(token);
            }
            }
            //
            if (falseBody != string.Empty)
            {
                m_tokensFalse = new List<TemplateToken>();
                //
                foreach (TemplateToken token in TemplateParser.GetTokens(falseBody, service))
                {
                    m_tokensFalse.Add(token);
                }
            }
        }
        #endregion Constructor

        #region ITemplateToken Members ----------------------------------------

        public override void Process(ScriptContext context)
        {
            // Branch tokens run straight in the caller's context with no save or restore, so their
            // output and any state changes carry into the surrounding template.
            if (m_comparer.Test(context))
            {
                foreach (TemplateToken token in m_tokensTrue)
                {
                    token.Process(context);
                }
            }
            else
            {
                foreach (TemplateToken token in m_tokensFalse)
                {
                    token.Process(context);
                }
            }
        }

        public override string GetCSharpCode(CSharpCodeContext context)
        {
            StringBuilder builder = new StringBuilder();
            //
            context.InlineToken = true;
            //
            builder.AppendFormat("if ({0}) {{", m_comparer.GetCSharpCode(context));
            //
            context.InlineToken = false;
            //
            foreach (var token in m_tokensTrue)
            {
                builder.Append(token.GetCSharpCode(context));
            }
            //
            builder.Append("}");
            // An else block is written only when the false branch has tokens.
            if (m_tokensFalse.Count > 0)
            {
                builder.Append("else {");
                foreach (var token in m_tokensFalse)
                {
                    builder.Append(token.GetCSharpCode(context));
                }
                builder.Append("}");
            }
            //
            return builder.ToString();
        }
        #endregion ITemplateToken Members
    }
}
