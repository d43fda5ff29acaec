/*
 * Checks the names the engine exposes for template authoring: constants, object subtypes, macros,
 * option names, path parts and namespaces. The closing loop strips the trailing colons from every
 * listed namespace and parses it, so a listed name that ParseNamespace rejects fails the test.
 */
using Quest.Schema.Common.Scripter.Engine.Parsers;
using Quest.Schema.Common.Scripter.Engine.ValueExtractors;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class VocabularyTests
    {
        [Fact]
        public void ListsNamesThatTemplatesMayUse()
        {
            var service = new TestService();

            Assert.Contains("comment_type_none", service.GetAllConstantsNames());
            Assert.Contains("sys", service.GetAllConstantsNames());
            // Here only table has a subtype, and view has none.
            Assert.Equal(new[] { "temporary" }, service.GetAllObjTypeSybtypesNames("table"));
            Assert.Empty(service.GetAllObjTypeSybtypesNames("view"));
            Assert.Equal(new[] { "#foreach", "#switch", "#case", "#options", "#option", "#define", "#undefine", "#pragma" }, TemplateParser.GetAllMacro());
            Assert.Equal(new[] { "Name", "Value" }, ExtractorHelper.GetAllMacros());
            Assert.Equal(new[] { "Defaults", "CommentType" }, ExtractorHelper.GetAllOptions());
            Assert.Contains("Owner", ExtractorHelper.GetAllPathNames());
            Assert.Empty(ExtractorHelper.GetAllObjectNames());
            foreach (var name in ValueParser.GetAllNamespaces())
                ValueParser.ParseNamespace(name.TrimEnd(':'));
            Assert.Equal(9, ValueParser.GetAllNamespaces().Count);
        }
    }
}
