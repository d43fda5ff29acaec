/*
 * Internal contract for a holder of named templates: it adds a template from name and text, looks
 * templates up by name, and exposes a ScripterService.
 */
using Quest.Schema.Common.Scripter.Engine;

namespace Quest.Schema.Common.Scripter.Interfaces
{
    interface ITemplateContainer
    {
        // Public Methods

        Template AddTemplate(string name, string text);
        Template FindTemplate(string name);
        Template GetTemplate(string name);

        // Public Properties

        ScripterService Service { get; }
    }
}
