/*
 * A macro token that removes one named definition from the script context. The name comes from the
 * single allowed parameter and is stored trimmed and lower-cased. Process removes it directly, and
 * GetCSharpCode emits the same removal as C#. As a macro item it exposes only its name, and its
 * Test always passes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Scripter.Interfaces;
using Quest.Shared;
using Quest.Schema.Common.Scripter.Engine.Comparers;
using Quest.Schema.Common.Scripter.Engine.Parsers;

namespace Quest.Schema.Common.Scripter.Engine.Tokens.Macros
{
    class MacroUndefine: TemplateToken, IMacroItem, IMacroToken
    {
        #region Fields --------------------------------------------------------

        // Имя
        private readonly string m_name = string.Empty;
        #endregion Fields

        #region Constructors --------------------------------------------------

        public MacroUndefine(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }
            //
            // Разбираем параметры
            foreach (var param in ParamsParser.GetParamValues(text))
            {
                // Only the key "name" is accepted; any other key throws.
                switch (param.Key)
                {
                    case "name":
                        // The stored name is lower-cased with invariant culture, so the key
                        // removed from Definitions is always lower-case.
                        m_name = param.Value.Trim().ToLowerInvariant();
                        break;
                    default:
                        throw new Exception(string.Format("Invalid parameter: '{0}'", param.Key));
                }
            }
            //
            if (string.IsNullOrEmpty(m_name))
            {
                throw new Exception("Parameter 'name' is not found");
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
        #endregion Properties

        #region ITemplateElement Members --------------------------------------
        
        public override void Process(ScriptContext context)
        {
            context.Definitions.Remove(m_name);
        }

        public override string GetCSharpCode(CSharpCodeContext context)
        {
            // Emits the run-time removal as a statement; for example, a name "foo" gives:
            // context.Definitions.Remove("foo");
            return string.Format("context.Definitions.Remove(\"{0}\");", m_name);
        }
        #endregion ITemplateElement Members

        #region IMacroItem Members --------------------------------------------

        public bool ValueExists(string name)
        {
            // "name" (in any letter case) is the only value this item exposes.
            switch (name.ToLowerInvariant())
            {
                case "name":
                    return true;
                default:
                    return false;
            }
        }

        public object GetValue(ScriptContext context, string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "name":
                    return m_name;
                //
                default:
                    throw new Exception(string.Format("Invalid macro value: '{0}'", name));
            }
        }

        public bool Test(ScriptContext context)
        {
            // The token has no condition of its own, so it always counts as passing.
            return true;
        }
        #endregion IMacroItem Members
    }
}
