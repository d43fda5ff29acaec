/*
 * Checks how template text reaches a script generator: through services registered under a divisor
 * name and picked up by ScriptGeneratorFactory, through stacked folder extractors where the
 * derived divisor's folder shadows its base, and through embedded assembly resources layered over
 * another extractor. The Resources helper builds each layer, and nesting calls to it forms the
 * fallback chain that the file and resource tests walk. The factory test writes into
 * GlobalServices under the "factory" key, and its closing assertion relies on nothing being
 * registered under "none".
 */
using System;
using System.IO;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Scripter;
using Quest.Schema.Common.Scripter.Engine.TemplateExtractors;
using Quest.Shared.Resources;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class TemplateSourceTests
    {
        /// <summary>
        /// Wraps baseExtractor in a resource layer rooted at divisorPath; the result can serve as
        /// the base of another call to build a deeper chain. The missing-template cases pass null
        /// to get a layer with no fallback.
        /// </summary>
        static ResourceTextExtractor Resources(ITemplateTextExtractor baseExtractor, string divisorPath)
        {
            return new ResourceTextExtractor(baseExtractor, new ResourceFileExtractor(typeof(TemplateSourceTests).Assembly, "Tests.Templates"), divisorPath);
        }

        [Fact]
        public void FactoryCreatesGeneratorFromRegisteredServices()
        {
            // In the expected output, template "t" renders the bracketed name format as
            // "\"people\"" for this service.
            var service = new TestService { Extractor = Platform.Templates("t", "{path::[name]}") };
            // Both a template service and a schema service go under the same key, and Create finds
            // them through Divisor("factory").
            GlobalServices.Register("factory", service);
            GlobalServices.Register("factory", new TestSchemaService());
            var storage = new OptionsStorage();
            storage.Set(CommonOptions.Script.Generator.AutoDelimiters, true);
            storage.Set(CommonOptions.Script.Generator.Delimiter, "GO");
            storage.Set(CommonOptions.Script.Generator.PrintDefaults, true);
            storage.Set(CommonOptions.Script.Generator.CommentPrintType, CommentPrintTypes.ForcedSingleline);
            // Convert turns the stored option values into the options object the generators read;
            // the asserts below confirm the flags came through.
            var options = storage.Convert();
            var divisor = new Divisor("factory");
            var table = Platform.Content("dbo.people");

            var generator = ScriptGeneratorFactory.Create(divisor, options, null);
            // Layers a local template "u" over the service extractor, so both "u" and "t" resolve
            // for this generator.
            var custom = ScriptGeneratorFactory.Create(divisor, new LocalTextExtractor(service.Extractor, "u", "U {path::name}"), options, null);

            Assert.True(options.AutoDelimiters && options.PrintDefaults);
            Assert.Equal(CommentPrintTypes.ForcedSingleline, options.CommentPrintType);
            Assert.Equal("\"people\"\nGO", generator.GenerateScript(new TestAction(1, "t", table)));
            // With AutoDelimiters on, each action's script ends with "GO", and two actions are
            // joined by a blank line: "U people\nGO" + "\n\n" + "\"people\"\nGO".
            Assert.Equal("U people\nGO\n\n\"people\"\nGO", custom.GenerateScript(new[] { new TestAction(1, "u", table), new TestAction(2, "t", table) }));
            Assert.Throws<Exception>(() => ScriptGeneratorFactory.Create(new Divisor("none"), options, null));
        }

        [Fact]
        public void FileChainOfDerivedDivisorOverridesBaseFolder()
        {
            // Only a.tpl is written to v2, so v2 overrides "a" while "b" exists only in base.
            var folder = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(folder, "base"));
            Directory.CreateDirectory(Path.Combine(folder, "v2"));
            File.WriteAllText(Path.Combine(folder, "base", "a.tpl"), "base a");
            File.WriteAllText(Path.Combine(folder, "base", "b.tpl"), "base b");
            File.WriteAllText(Path.Combine(folder, "v2", "a.tpl"), "v2 a");
            // The outer layer reads "v2" and falls back to the inner "base" layer, so "a" comes
            // from v2 and "b" comes from base.
            var service = new TestService { Extractor = Resources(Resources(null, "base"), "v2") };

            var files = service.GetFileTextExtractor(new Divisor("test"), folder);

            Assert.Equal("v2 a", files.LoadTemplateText("a"));
            Assert.Equal("base b", files.LoadTemplateText("b"));
            Assert.Equal(new[] { "a", "b" }, files.GetAllTemplates().OrderBy(x => x));
            // With false, the listing covers only the outermost layer, which here is v2 holding
            // "a" alone.
            Assert.Equal(new[] { "a" }, files.GetAllTemplates(false));
            Assert.Throws<ScripterTemplateNotFoundException>(() => files.LoadTemplateText("missing"));
        }

        [Fact]
        public void ResourceExtractorReadsEmbeddedTemplate()
        {
            // The embedded "test" resources supply the "embedded" template, and the base extractor
            // supplies "local".
            var resources = Resources(Platform.Templates("local", "x"), "test");

            // The action asks for "Embedded" while the listing reports "embedded", so here names
            // match without regard to case.
            Assert.Equal("EMBEDDED people", Platform.Generator(resources).GenerateScript(new TestAction(1, "Embedded", Platform.Content("dbo.people"))));
            Assert.Equal("x", resources.LoadTemplateText("local"));
            Assert.Equal(new[] { "embedded", "local" }, resources.GetAllTemplates());
            Assert.Equal(new[] { "embedded" }, resources.GetAllTemplates(false));
            Assert.Throws<ScripterTemplateNotFoundException>(() => Resources(null, "test").LoadTemplateText("missing"));
        }
    }
}
