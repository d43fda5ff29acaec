/*
 * Internal contract for items that run a preprocessing step against a ScriptContext.
 */
using Quest.Schema.Common.Scripter.Engine;

namespace Quest.Schema.Common.Scripter.Interfaces
{
    interface IPreprocessItem
    {
        void Preprocess(ScriptContext context);
    }
}
