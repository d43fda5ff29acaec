/*
 * Contract for sources of template text that can be chained to a base source, used to list
 * template names and to load a template by name.
 */
using System.Collections.Generic;

namespace Quest.Schema.Common.Scripter.Engine.TemplateExtractors
{
  public interface ITemplateTextExtractor
  {
    string DivisorPathName { get; }
    ITemplateTextExtractor BaseExtractor { get; }

    IEnumerable<string> GetAllTemplates();
    IEnumerable<string> GetAllTemplates(bool includeBaseExtractor);
    string LoadTemplateText(string name);
  }

}
