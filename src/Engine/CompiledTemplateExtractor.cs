/*
 * Base lookup from a template name to a compiled generator delegate; it returns null for every
 * name.
 */
using System;

namespace Quest.Schema.Common.Scripter.Engine
{
    public class CompiledTemplateExtractor
    {
        public virtual Action<ScriptContext> GetGenerateScriptAction(string templateName)
        {
            return null;
        }
    }
}
