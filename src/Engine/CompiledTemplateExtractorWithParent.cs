/*
 * Wraps another compiled-template extractor and forwards every lookup to it. A subclass overrides
 * only the names it handles and reaches the parent through the base call.
 */
using System;

namespace Quest.Schema.Common.Scripter.Engine
{
    public abstract class CompiledTemplateExtractorWithParent : CompiledTemplateExtractor
    {
        private readonly CompiledTemplateExtractor m_parentExtractor;

        protected CompiledTemplateExtractorWithParent(CompiledTemplateExtractor parentExtractor)
        {
            // A parent is required because every lookup this class does not handle goes through
            // it.
            if (ReferenceEquals(parentExtractor, null))
                throw new ArgumentNullException("parentExtractor");
            m_parentExtractor = parentExtractor;
        }

        public override Action<ScriptContext> GetGenerateScriptAction(string templateName)
        {
            return m_parentExtractor.GetGenerateScriptAction(templateName);
        }
    }
}
