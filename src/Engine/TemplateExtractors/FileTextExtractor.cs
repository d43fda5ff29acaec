/*
 * Loads template text from files in one folder and falls back to a parent extractor, forming a
 * chain in which a nearer folder overrides those behind it. LoadTemplateText looks for the name
 * plus ScripterHelper.TemplateExtension here before asking the parent. GetAllTemplates lists this
 * folder's names, then the parent's names not already seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quest.Schema.Common.Scripter.Engine.Parsers;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.TemplateExtractors {
    public class FileTextExtractor : ITemplateTextExtractor {
        #region Private Fields

        private readonly ITemplateTextExtractor m_parent;
        private readonly string m_folder;
        #endregion
        #region Ctors

        public FileTextExtractor(ITemplateTextExtractor parent, string folder) {
            m_parent = parent;
            m_folder = folder;
        }

        #endregion
        #region ITemplateTextExtractor Members

        public string Folder { get { return m_folder; } }

        public string DivisorPathName {
            get { throw new NotSupportedException(); }
        }

        public ITemplateTextExtractor BaseExtractor {
            get { return m_parent; }
        }

        public string LoadTemplateText(string name) {

            string fileName = Path.Combine(m_folder, name + ScripterHelper.TemplateExtension);

            string text;
            // A missing file defers to the parent; only an extractor with no parent throws
            // ScripterTemplateNotFoundException.
            if (File.Exists(fileName)) {
                var sr = File.OpenText(fileName);
                try {
                    text = sr.ReadToEnd();
                } finally {
                    sr.Close();
                }
            } else {
                if (!object.ReferenceEquals(m_parent, null)) {
                    return m_parent.LoadTemplateText(name);
                } else {
                    throw new ScripterTemplateNotFoundException(string.Format("Template '{0}' not found", name));
                }
            }

            return text;

        }

        public IEnumerable<string> GetAllTemplates() {
            return GetAllTemplates(true);
        }

        public IEnumerable<string> GetAllTemplates(bool includeBaseExtractor) {
            Dictionary<string, bool> overrideDictionary = new Dictionary<string, bool>();

            string[] files = Directory.GetFiles(m_folder, "*" + ScripterHelper.TemplateExtension);

            foreach (var file in files) {
                var name = Path.GetFileNameWithoutExtension(file);
                // Keys are lower-cased so that a local file hides a parent template whose name
                // differs only in case. Two local files whose names differ only in case make Add
                // throw.
                overrideDictionary.Add(name.ToLowerInvariant(), true);
                yield return name;
            }

            if (includeBaseExtractor && !object.ReferenceEquals(m_parent, null)) {
                // The parent's parameterless listing is used, so a FileTextExtractor parent also
                // includes its own ancestors.
                foreach (var templateName in m_parent.GetAllTemplates()) {
                    if (overrideDictionary.ContainsKey(templateName.ToLowerInvariant())) {
                        continue;
                    }
                    
                    yield return templateName;
                }

            }
        }

        #endregion
    }
}
