/*
 * Loads template text from a resource file extractor and falls back along a chain of base
 * extractors when a template is missing. LoadTemplateText looks up the name with the template
 * extension, then asks the base. If no link in the chain has the template, it throws
 * ScripterTemplateNotFoundException. GetAllTemplates lists this source's names without extensions
 * and, when asked, appends names from the base chain.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Quest.Shared.Resources;


namespace Quest.Schema.Common.Scripter.Engine.TemplateExtractors
{
  public class ResourceTextExtractor : ITemplateTextExtractor
  {
    private readonly ITemplateTextExtractor m_baseExtractor;
    private readonly ResourceFileExtractor m_extractor;
    private readonly string m_divisorPartPath;

    public ResourceTextExtractor(ITemplateTextExtractor baseExtractor, ResourceFileExtractor extractor, string divisorPartPath)
    {
      // Only the resource extractor is required; a null base extractor simply ends the chain.
      if (ReferenceEquals(extractor, null))
        throw new ArgumentNullException("extractor");

      m_baseExtractor = baseExtractor;
      m_extractor = extractor;
      m_divisorPartPath = divisorPartPath;
    }

    #region ITemplateTextExtractor methods

    public string LoadTemplateText(string name)
    {
      string text;

      // Path.ChangeExtension replaces any extension the name already has. For example, table.txt
      // is looked up as table with the template extension.
      if (m_extractor.TryReadFileFromRes(Path.ChangeExtension(name, ScripterHelper.TemplateExtension), out text))
        return text;

      if (!ReferenceEquals(m_baseExtractor, null))
        return m_baseExtractor.LoadTemplateText(name);

      throw new ScripterTemplateNotFoundException(string.Format("Template '{0}' not found", name));
    }

    public string DivisorPathName
    {
      get
      {
        return m_divisorPartPath;
      }
    }

    public ITemplateTextExtractor BaseExtractor
    {
      get
      {
        return m_baseExtractor;
      }
    }

    public IEnumerable<string> GetAllTemplates()
    {
      return GetAllTemplates(true);
    }

    public IEnumerable<string> GetAllTemplates(bool includeBaseExtractor)
    {
      var result = new List<string>();

      foreach (var file in m_extractor.GetFileNames())
      {
        result.Add(Path.GetFileNameWithoutExtension(file));
      }

      if (includeBaseExtractor && !ReferenceEquals(m_baseExtractor, null))
      {
        foreach (var file in m_baseExtractor.GetAllTemplates())
        {
          // A base name is skipped only when its lower-case form is already in the list; names
          // from this source are stored without changing case.
          if (!result.Contains(file.ToLowerInvariant()))
          {
            result.Add(file);
          }
        }
      }
      return result;
    }

    #endregion
  }
}
