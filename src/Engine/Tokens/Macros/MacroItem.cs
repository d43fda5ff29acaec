/*
 * Gives macro items neutral defaults: no value for any name, no name reported as existing, and a
 * test that always passes. Derived macros therefore override only the members they need.
 */
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Tokens.Macros {
    /// <summary>
    /// Interface for additional macro extensions
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal abstract class MacroItem: IMacroItem, IMacroToken {
        #region IMacroItem Members

        public virtual object GetValue(ScriptContext context, string name) {
            return null;
        }

        public virtual bool Test(ScriptContext context) {
            return true;
        }

        public virtual bool ValueExists(string name) {
            return false;
        }

        #endregion
    }
}
