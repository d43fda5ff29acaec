/*
 * Runs whole scripts through ScriptGenerator: one action read from a template file, and a
 * four-action model written with and without automatic delimiters. The model mixes a kind-1 create
 * holding two column sub-actions with kind-2 actions, one of whose templates names a property the
 * service does not know, so the tests also show how a failing action is left out and reported.
 */
using System.IO;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Scripter;
using Quest.Schema.Common.Interfaces.Scripting;
using Quest.Schema.Common.Scripter.Engine.TemplateExtractors;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class GenerateScriptTests
    {
        /// <summary>
        /// Templates as name/text pairs; {&lt;?&gt;} inside create's foreach writes each sub-action
        /// with its own template, here "column".
        /// </summary>
        static readonly ITemplateTextExtractor ms_templates = Platform.Templates(
            "create", "CREATE {path::name} (#foreach action with delimiter=\", \" {<?>}#)",
            "column", "{path::name} {prop::DataType}",
            "drop", "DROP {path::name}",
            "bad", "{prop::Missing}");

        /// <summary>
        /// Action 5 uses "bad", whose {prop::Missing} fails; actions 4 and 6 carry ActionInfo(2,
        /// false, true) while 5 keeps the constructor's (2, false, false).
        /// </summary>
        static IModelAction[] Model()
        {
            var id = new TestAction(2, "column", Platform.Content("dbo.people.id", "DataType", "int"));
            var name = new TestAction(3, "column", Platform.Content("dbo.people.name", "DataType", "text"));
            return new IModelAction[]
            {
                new TestAction(1, "create", Platform.Content("dbo.people"), 1, id, name),
                new TestAction(4, "drop", Platform.Content("dbo.old"), 2) { Info = new ActionInfo(2, false, true) },
                new TestAction(5, "bad", Platform.Content("dbo.x"), 2),
                new TestAction(6, "drop", Platform.Content("dbo.older"), 2) { Info = new ActionInfo(2, false, true) },
            };
        }

        [Fact]
        public void GeneratesActionThroughTemplateFile()
        {
            // FileTextExtractor finds template drop_table in drop_table.tpl under this folder, and
            // [owner].[name] is quoted by the generator's "[" "]" resolver.
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "drop_table.tpl"), "DROP TABLE {path::[owner].[name]}");
            var action = new TestAction(1, "drop_table", Platform.Content("dbo.people"));

            var script = Platform.Generator(new FileTextExtractor(null, folder)).GenerateScript(action);

            Assert.Equal("DROP TABLE [dbo].[people]", script);
        }

        [Fact]
        public void GeneratesActionsIntoStorageWithDelimitersLocationsAndErrors()
        {
            var storages = new StorageCollection(StorageInfos.Dictionary);
            var options = new ScripterOptions { AutoDelimiters = true, Delimiter = "GO" };
            var storage = new ScriptTextStorage();

            Platform.Generator(ms_templates, options, storages).GenerateScript(storage, Model());

            var script = storage.Value;
            // GO follows the kind-1 create, a blank line separates it from the kind-2 actions, and
            // the failed action 5 leaves no text between the two drops.
            Assert.Equal("CREATE people (id int, name text)\nGO\n\nDROP old\nDROP older", script);
            // Each located action, sub-actions included, must map to exactly its own text inside
            // the final script.
            foreach (var (action, text) in new[] { (1, "CREATE people (id int, name text)"), (2, "id int"), (3, "name text"), (4, "DROP old"), (6, "DROP older") })
            {
                Assert.True(storages.TryGetContent(StorageInfos.ScriptLocations, action, out var location));
                Assert.Equal(text, script.Substring(location.Offset, location.Length));
            }
            // The failed action gets no location but one message, the exception text passed
            // through GenerateRuntimeError.
            Assert.False(storages.TryGetContent(StorageInfos.ScriptLocations, 5, out _));
            Assert.True(storages.TryGetContent(StorageInfos.ActionMessages, 5, out EditableMessageList<int> messages));
            Assert.Equal("Invalid property name: Missing", Assert.Single(messages).Text);
        }

        [Fact]
        public void SeparatesKindsOfActionsByBlankLine()
        {
            // Without options no GO is written, yet the blank line between kinds remains.
            Assert.Equal("CREATE people (id int, name text)\n\nDROP old\nDROP older", Platform.Generator(ms_templates).GenerateScript(Model()));
        }
    }
}
