/*
 * Adds a local layer of templates over an optional parent container. Lookups check local templates
 * first and fall back to the parent when none is found. IsTemplateLocal checks only the local
 * layer.
 */
using System;
using System.Diagnostics;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine
{
    sealed class TemplateContainerLocal : TemplateContainer
    {
        private readonly ITemplateContainer m_parent;
        private readonly ScripterService m_service;

        public TemplateContainerLocal(ITemplateContainer parent, ScripterService service)
        {
            if (ReferenceEquals(service, null))
                throw new ArgumentNullException("service");
            m_parent = parent;
            m_service = service;
        }

        public override ScripterService Service
        {
            [DebuggerStepThrough]
            get { return m_service; }
        }

        public override Template GetTemplate(string name)
        {
            // base.GetTemplate calls the overridden FindTemplate, which already falls back to the
            // parent's FindTemplate. The parent's GetTemplate is tried only when that yields null.
            Template template = base.GetTemplate(name);
            if (!ReferenceEquals(template, null))
                return template;

            if (ReferenceEquals(m_parent, null))
                return null;
            return m_parent.GetTemplate(name);
        }

        public override Template FindTemplate(string name)
        {
            Template template = base.FindTemplate(name);
            if (!ReferenceEquals(template, null))
                return template;

            if (ReferenceEquals(m_parent, null))
                return null;
            return m_parent.FindTemplate(name);
        }

        public bool IsTemplateLocal(string name)
        {
            // base.FindTemplate skips the parent, so a template inherited from the parent reports
            // false.
            Template template = base.FindTemplate(name);
            return !ReferenceEquals(template, null);
        }
    }
}
