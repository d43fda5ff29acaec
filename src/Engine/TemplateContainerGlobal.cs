/*
 * A top-level template container that loads templates on demand. A lookup first asks the base
 * container. If nothing is found, it fetches the text through the extractor and registers the
 * template with AddTemplate, which also supplies the return value. The scripter service given at
 * construction is exposed for templates that need it.
 */
using System;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Scripter.Engine.Parsers;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine
{
    class TemplateContainerGlobal: TemplateContainer
    {
        private readonly TemplateExtractors.ITemplateTextExtractor m_extractor;
        private readonly ScripterService m_service;

        public TemplateContainerGlobal(TemplateExtractors.ITemplateTextExtractor extractor, ScripterService service)
        {
            // Both dependencies are required, since GetTemplate uses the extractor and the Service
            // property returns the service.
            if (object.ReferenceEquals(extractor, null))
            {
                throw new ArgumentNullException("extractor");
            }
            //
            if (object.ReferenceEquals(service, null))
            {
                throw new ArgumentNullException("service");
            }
            //
            m_extractor = extractor;
            m_service = service;
        }

        public override ScripterService Service
        {
            [DebuggerStepThrough]
            get
            {
                return m_service;
            }
        }

        public override Template GetTemplate(string name)
        {
            Template template = base.GetTemplate(name);
            //
            if (!object.ReferenceEquals(template, null))
            {
                return template;
            }
            //
            var templateText = m_extractor.LoadTemplateText(name);
            //
            if (string.IsNullOrEmpty(templateText))
            {
                return null;
            }
            //
            return AddTemplate(name, templateText);
        }
    }
}
