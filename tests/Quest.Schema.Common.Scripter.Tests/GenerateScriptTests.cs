using System.IO;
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
    }
}
