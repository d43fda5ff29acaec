/*
 * A macro token that also reads named values and tests a condition against a ScriptContext.
 */
using Quest.Schema.Common.Scripter.Engine;

namespace Quest.Schema.Common.Scripter.Interfaces
{
    public interface IMacroItem : IMacroToken
    {
        object GetValue(ScriptContext context, string name);
        bool Test(ScriptContext context);
    }
}
