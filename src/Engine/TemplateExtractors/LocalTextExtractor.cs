/*
 * Overlays one named template text on a parent text extractor. The given name matches
 * case-insensitively and returns the stored text, and any other name is passed to the parent. With
 * no parent, a name that does not match throws as not found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quest.Schema.Common.Scripter.Engine.TemplateExtractors
{
    public class LocalTextExtractor : ITemplateTextExtractor
    {
        private readonly ITemplateTextExtractor m_parent;
        private readonly string m_name;
        private readonly string m_text;

        public LocalTextExtractor(ITemplateTextExtractor parent, string name, string text)
        {
            m_parent = parent;
            m_name = name;
            m_text = text;
        }

        public string DivisorPathName
        {
            // No path applies to a single in-memory template, so any read throws
            // NotSupportedException.
            get { throw new NotSupportedException(); }
        }

        public ITemplateTextExtractor BaseExtractor
        {
            [DebuggerStepThrough]
            get { return m_parent; }
        }

        public string LoadTemplateText(string name)
        {
            if (name.Equals(m_name, StringComparison.InvariantCultureIgnoreCase))
                return m_text;

            if (!ReferenceEquals(m_parent, null))
                return m_parent.LoadTemplateText(name);

            throw new Exception(String.Format("Template '{0}' not found", name));
        }

        public IEnumerable<string> GetAllTemplates()
        {
            return GetAllTemplates(true);
        }

        /// <summary>
        /// Runs lazily as an iterator, so nothing executes until it is enumerated. The own name
        /// comes first, then the parent's full list minus any entry equal to the own name ignoring
        /// case, so an overridden parent template is not listed twice.
        /// </summary>
        public IEnumerable<string> GetAllTemplates(bool includeBaseExtractor)
        {
            Dictionary<string, bool> dict = new Dictionary<string, bool>();
            dict.Add(m_name.ToLowerInvariant(), true);
            yield return m_name;
            if (includeBaseExtractor && !ReferenceEquals(m_parent, null))
                foreach (string item in m_parent.GetAllTemplates())
                {
                    if (dict.ContainsKey(item.ToLowerInvariant()))
                        continue;
                    yield return item;
                }
        }
    }
}
