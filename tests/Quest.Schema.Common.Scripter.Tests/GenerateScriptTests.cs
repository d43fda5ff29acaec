using System.IO;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Scripter.Engine.TemplateExtractors;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class GenerateScriptTests
    {
        [Fact]
        public void GeneratesActionThroughTemplateFile()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "drop_table.tpl"), "DROP TABLE {path::[owner].[name]}");
            var action = new TestAction(1, "drop_table", Platform.Content("dbo.people"));

            var script = Platform.Generator(new FileTextExtractor(null, folder)).GenerateScript(action);

            Assert.Equal("DROP TABLE [dbo].[people]", script);
        }

        [Fact]
        public void StoresLocationOfEachSubAction()
        {
            var id = new TestAction(2, "column", Platform.Content("dbo.people.id"));
            var name = new TestAction(3, "column", Platform.Content("dbo.people.name"));
            var table = new TestAction(1, "table", Platform.Content("dbo.people"), 1, id, name);
            var storages = new StorageCollection(StorageInfos.Dictionary);
            var templates = Platform.Templates("table", "T(#foreach action with delimiter=\", \" {<?>}#)", "column", "{path::name}");

            var script = Platform.Generator(templates, null, storages).GenerateScript(table);

            Assert.Equal("T(id, name)", script);
            foreach (var (action, text) in new[] { (1, "T(id, name)"), (2, "id"), (3, "name") })
            {
                Assert.True(storages.TryGetContent(StorageInfos.ScriptLocations, action, out var location));
                Assert.Equal(text, script.Substring(location.Offset, location.Length));
            }
        }
    }
}
