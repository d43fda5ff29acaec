using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Quest.Shared.Resources
{
    /// <summary>
    /// Reads files embedded as manifest resources of an assembly under a resource-name prefix
    /// </summary>
    public sealed class ResourceFileExtractor
    {
        private readonly Assembly m_assembly;
        private readonly string m_prefix;

        /// <summary>
        /// Creates an extractor over the assembly's resources named prefix + "." + file name
        /// </summary>
        /// <param name="assembly">Assembly holding the resources</param>
        /// <param name="prefix">Resource-name prefix</param>
        public ResourceFileExtractor(Assembly assembly, string prefix)
        {
            if (ReferenceEquals(assembly, null))
                throw new ArgumentNullException("assembly");
            if (string.IsNullOrEmpty(prefix))
                throw new ArgumentNullException("prefix");
            m_assembly = assembly;
            m_prefix = prefix + ".";
        }

        /// <summary>
        /// Reads the text of a file, its name compared without case
        /// </summary>
        /// <param name="fileName">File name under the prefix</param>
        /// <param name="text">Text of the file, null when there is none</param>
        /// <returns>True when the file is found</returns>
        public bool TryReadFileFromRes(string fileName, out string text)
        {
            text = null;
            foreach (string resourceName in m_assembly.GetManifestResourceNames())
            {
                if (!string.Equals(resourceName, m_prefix + fileName, StringComparison.OrdinalIgnoreCase))
                    continue;
                using (StreamReader reader = new StreamReader(m_assembly.GetManifestResourceStream(resourceName)))
                    text = reader.ReadToEnd();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the names of the files directly under the prefix, prefix removed
        /// </summary>
        /// <returns>File names</returns>
        public IEnumerable<string> GetFileNames()
        {
            List<string> result = new List<string>();
            foreach (string resourceName in m_assembly.GetManifestResourceNames())
            {
                if (!resourceName.StartsWith(m_prefix, StringComparison.OrdinalIgnoreCase))
                    continue;
                string fileName = resourceName.Substring(m_prefix.Length);
                if (fileName.IndexOf('.') == fileName.LastIndexOf('.'))
                    result.Add(fileName);
            }
            return result;
        }
    }
}
