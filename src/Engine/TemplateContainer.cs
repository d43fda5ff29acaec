/*
 * Stores templates under lower-cased names, so lookups and additions ignore case. Each Template it
 * creates is bound to this container and to the Service the subclass supplies.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine
{
    abstract class TemplateContainer : ITemplateContainer
    {
        private readonly Dictionary<string, Template> m_templates;

        protected TemplateContainer()
        {
            m_templates = new Dictionary<string, Template>();
        }

        public virtual Template GetTemplate(string name)
        {
            // FindTemplate is virtual, so a subclass override of it decides what this returns.
            name = name.ToLowerInvariant();
            Template template = FindTemplate(name);
            if (!ReferenceEquals(template, null))
                return template;
            return null;
        }

        public virtual Template AddTemplate(string name, string text)
        {
            name = name.ToLowerInvariant();
            // Removing first lets a new template of the same name replace the old one instead of
            // throwing on a duplicate key.
            m_templates.Remove(name);
            Template template = new Template(this, name, text, Service);
            m_templates.Add(name, template);
            return template;
        }

        public virtual Template FindTemplate(string name)
        {
            name = name.ToLowerInvariant();
            Template template;
            if (m_templates.TryGetValue(name, out template))
                return template;
            return null;
        }

        public virtual IEnumerable<Template> GetTemplates()
        {
            return m_templates.Values;
        }

        public abstract ScripterService Service { get; }
    }
}
