/*
 * Runs Template and TemplateParser on raw text. The tests split a template into its main body and
 * its "##name" sub-templates and reject malformed syntax with exact exception messages. They also
 * check that a nested sub-template is resolved ahead of a global one with the same name, and that
 * line continuations and escapes render correctly. Rendering goes through the Platform helpers
 * against one "dbo.people" content object.
 */
using System;
using System.Linq;
using Quest.Schema.Common.Scripter.Engine;
using Quest.Schema.Common.Scripter.Engine.Parsers;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class TemplateTests
    {
        [Fact]
        public void SplitsNestedTemplates()
        {
            // The main body gets the empty key, a name after "##" comes back lowercased ("One"
            // becomes "one"), and trailing spaces and newlines are dropped from each body.
            var parts = TemplateParser.SplitTemplates("main\n##One\none \n##two\ntwo\n").ToList();

            Assert.Equal(new[] { "", "one", "two" }, parts.Select(x => x.Key));
            Assert.Equal(new[] { "main", "one", "two" }, parts.Select(x => x.Value));
        }

        [Theory]
        [InlineData("#loop x#", "Unknown macro identifier: 'loop'")]
        [InlineData("a}b", "Invalud bracket ballance started at 1")]
        [InlineData("a{prop::Name", "Invalud bracket ballance started at 1")]
        [InlineData("{prop::Missing}", "Invalid property name: Missing")]
        [InlineData("a\n##\nb", "Invalid template format")]
        [InlineData("{path::[type]}", "Invalid path format")]
        [InlineData("{nope::x}", "Invalid namespace")]
        public void RefusesBadTemplate(string text, string message)
        {
            // Each bad text must fail inside the Template constructor itself, before any script is
            // generated.
            Assert.Equal(message, Assert.Throws<Exception>(() => new Template("t", text, new TestService())).Message);
        }

        [Fact]
        public void NestedTemplateIsFoundBeforeGlobalOne()
        {
            // Arguments alternate between name and text; "t" defines its own "inner", which takes
            // precedence over the global "inner", while "<other>" still reaches the global
            // template.
            var templates = Platform.Templates("inner", "global", "other", "other {path::name}", "t", "<inner>,<other>\n##inner\nlocal");
            var script = Platform.Generator(templates).GenerateScript(new TestAction(1, "t", Platform.Content("dbo.people")));

            Assert.Equal("local,other people", script);
        }

        [Fact]
        public void JoinsContinuedLine()
        {
            // A backslash right before the newline joins the two lines, and the space that came
            // before it is kept.
            Assert.Equal("CREATE TABLE people (cont)", Platform.Run("CREATE TABLE {path::name} \\\n(cont)", Platform.Content("dbo.people")));
        }

        [Fact]
        public void WritesEscapesOfStaticText()
        {
            // The C# literal holds a backslash followed by a letter, which the renderer turns into
            // a tab and a newline.
            Assert.Equal("a\tb\nc", Platform.Run("a\\tb\\nc", Platform.Content("dbo.people")));
        }

        [Fact]
        public void ReportsMissingTemplate()
        {
            Assert.Equal("Template 'missing' not found", Assert.Throws<Exception>(() => Platform.Run("<missing>", Platform.Content("dbo.t"))).Message);
        }
    }
}
