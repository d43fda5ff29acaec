/*
 * Template token that runs another template by name during interpretation, and emits the matching
 * call when templates are turned into C# code. The special DynamicTemplate name is replaced by the
 * template name the service gives for the context's current action.
 */
using System;
using Quest.Schema.Common.Interfaces.Scripter;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Tokens
{
    public sealed class TokenTemplate : TemplateToken
    {
        private readonly string m_name;

        public static void ProcessTemplate(ScriptContext context, string name)
        {
            if (name == ScripterHelper.DynamicTemplate)
                name = context.Service.GetActionTemplateName(context.Action);

            // A null delegate, from an unknown name or from a compiled extractor that lacks it,
            // becomes an exception naming the template.
            Action<ScriptContext> generateScriptAction = context.GetGenerateScriptAction(name);
            if (ReferenceEquals(generateScriptAction, null))
                throw new Exception(String.Format("Cannot load template '{0}'", name));
            generateScriptAction(context);
        }

        public static void ProcessDynamicTemplate(ScriptContext context)
        {
            string templateName = context.Service.GetActionTemplateName(context.Action);
            Action<ScriptContext> generateScriptAction = context.GetGenerateScriptAction(templateName);
            if (ReferenceEquals(generateScriptAction, null))
                throw new Exception(String.Format("Cannot load template '{0}'", templateName));
            generateScriptAction(context);
        }

        public TokenTemplate(string name)
        {
            m_name = name;
        }

        public override void Process(ScriptContext context)
        {
            ProcessTemplate(context, m_name);
        }

        /// <summary>
        /// The code takes one of three forms. The dynamic marker calls ProcessDynamicTemplate. A
        /// name with no parent template, or one not local to it, becomes a direct method call, so
        /// 'header' gives 'header(context);'. A local template's generated method is called and its
        /// result passed to context.Write.
        /// </summary>
        public override string GetCSharpCode(CSharpCodeContext context)
        {
            if (m_name == ScripterHelper.DynamicTemplate)
                return "TokenTemplate.ProcessDynamicTemplate(context);";
            if (ReferenceEquals(context.ParentTemplate, null) || !context.ParentTemplate.Container.IsTemplateLocal(m_name))
                return String.Format("{0}(context);", m_name);
            return String.Format("context.Write({0}(context));", context.ParentTemplate.GetLocalTemplateCSharpName(m_name));
        }
    }
}
