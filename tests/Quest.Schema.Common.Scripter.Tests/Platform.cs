/*
 * Supplies the platform side the scripter library expects: a scripter service with a small fixed
 * vocabulary of properties, object types, tree levels and constants, a test action, and helpers
 * that build content, template sets and generators. Content encodes each path segment as a tree
 * level whose type bits come from TestService's constants. Run ties the helpers together for one
 * template over one action and turns a collected message into an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Interfaces.Actions.Contents;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Scripter;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Tree.Search.TreeLevels;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Interfaces.Types.Extension;
using Quest.Schema.Common.Scripter.Engine;
using Quest.Schema.Common.Scripter.Engine.TemplateExtractors;
using Quest.Schema.Common.Scripter.Engine.ValueExtractors;
using Quest.Shared.Data;

namespace Quest.Schema.Common.Scripter.Tests
{
    // The platform's part that a caller of the library hands in: its scripter service and its model.
    sealed class TestService : ScripterService
    {
        /// <summary>
        /// Bit flags combined per path level: owner 0x2000, table 0x4000, column 0x8000, with
        /// Temporary OR-ed in, so a temporary table is 0x4001.
        /// </summary>
        public const int Owner = 0x2000, Table = 0x4000, Column = 0x8000, Temporary = 1;
        static readonly string[] ms_properties = { "Name", "DataType", "Nullable", "Size", "Data", "Flags", "Tags" };
        /// <summary>
        /// One PropertyInfo per name, looked up without case; Property and TryGetObjProperty both
        /// read it, so every caller gets the same instance.
        /// </summary>
        static readonly Dictionary<string, PropertyInfo> ms_infos = ms_properties.ToDictionary(x => x, x => new PropertyInfo(x), StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Returned by GetExtractor for any divisor; null unless set.
        /// </summary>
        public ITemplateTextExtractor Extractor;

        /// <summary>
        /// Throws KeyNotFoundException for a name outside the seven listed.
        /// </summary>
        public static PropertyInfo Property(string name) { return ms_infos[name]; }

        public override ITemplateTextExtractor GetExtractor(Divisor divisor) { return Extractor; }
        /// <summary>
        /// The message text is the exception message itself, which is what the tests compare, e.g.
        /// "Invalid property name: Missing".
        /// </summary>
        public override Message GenerateRuntimeError(Exception exception) { return new Message(exception.Message); }
        /// <summary>
        /// Casts, so only TestAction instances can be scripted through this service.
        /// </summary>
        public override string GetActionTemplateName(IModelAction action) { return ((TestAction)action).Template; }
        public override bool TryGetObjProperty(string propertyName, out PropertyInfo property) { return ms_infos.TryGetValue(propertyName, out property); }
        public override IEnumerable<string> GetAllObjPropertyNames() { return ms_properties; }
        public override IEnumerable<string> GetAllObjTypeNames() { return new[] { "table", "column" }; }
        public override IEnumerable<string> GetAllTreeLevelNames() { return new[] { "owner", "object" }; }

        public override bool TryGetObjType(string typeName, out TypeInfo type)
        {
            // Tables accept the extensions none (0) and temporary (Temporary), as used by
            // type::table.temporary; columns get none.
            var kinds = new ExtensionInfo(new Dictionary<string, int> { { "none", 0 }, { "temporary", Temporary } });
            type = typeName == "table" ? new TypeInfo(Table, kinds) : typeName == "column" ? new TypeInfo(Column) : null;
            return type != null;
        }

        public override bool TryGetTreeLevel(string treeLevelName, out LevelInfo level)
        {
            // Tree level numbers: owner 1, object 2; any other name is unknown.
            level = treeLevelName == "owner" ? new LevelInfo(1) : treeLevelName == "object" ? new LevelInfo(2) : null;
            return level != null;
        }

        public override void ValidatePathName(PathNames pathName, int typeIndex)
        {
            // Only the server path name is refused; every other one passes.
            if (pathName == PathNames.Server)
                throw new Exception("No server in this platform");
        }

        protected override void FillConstants(Dictionary<string, object> dictionary)
        {
            // const::sys stands for a one-level search path of owner sys, and const::varchar for
            // the string varchar.
            dictionary.Add("sys", new SearchLevels<string>(1) { new SearchLevel<string>("sys", Owner) });
            dictionary.Add("varchar", "varchar");
        }
    }

    sealed class TestSchemaService : SchemaService
    {
        /// <summary>
        /// Quotes with a double quote on both sides, so a"b becomes "a""b".
        /// </summary>
        public override NameEscapeResolver GetNameEscapeResolver(Divisor divisor) { return new NameEscapeResolver("\"", "\""); }
    }

    sealed class TestAction : IModelAction
    {
        public TestAction(int id, string template, ActionContent content, int kind = 1, params IModelAction[] subActions)
        {
            Id = id;
            Template = template;
            Content = content;
            // Every action starts as the given kind with both flags false; tests replace Info
            // where they need other flags.
            Info = new ActionInfo(kind, false, false);
            SubActions = subActions;
        }

        public string Template { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// Id 0 marks a new action.
        /// </summary>
        public bool IsNew { get { return Id == 0; } }
        public ActionContent Content { get; set; }
        public ActionInfo Info { get; set; }
        public IEnumerable<IModelAction> SubActions { get; set; }
    }

    static class Platform
    {
        // A path "dbo.people" or "dbo.people.id" ('#' before a name: temporary) with its properties as name/value pairs.
        public static DDLPropActionContent Content(string path, params object[] properties)
        {
            var names = path.Split('.');
            var levels = new SearchLevels<string>(1);
            // Segment 0 is owner, 1 table, any later one column; a leading '#' is trimmed and adds
            // Temporary, so "dbo.#people" gives dbo 0x2000 and people 0x4001. An empty segment has
            // no first character and throws.
            for (int i = 0; i < names.Length; i++)
                levels.Add(new SearchLevel<string>(names[i].TrimStart('#'), (i == 0 ? TestService.Owner : i == 1 ? TestService.Table : TestService.Column) | (names[i][0] == '#' ? TestService.Temporary : 0)));
            var values = new PropertyValues();
            // Properties come as name, value pairs; each name must be a known property, and an odd
            // count leaves the last name without a value and throws.
            for (int i = 0; i < properties.Length; i += 2)
                values.Set(TestService.Property((string)properties[i]), properties[i + 1]);
            return new DDLPropActionContent(levels, values);
        }

        // Templates given as name, text pairs, read through LocalTextExtractor.
        public static ITemplateTextExtractor Templates(params string[] templates)
        {
            ITemplateTextExtractor result = null;
            // Each pair wraps the extractor built so far, so the last pair is outermost; with no
            // pairs the result is null.
            for (int i = 0; i < templates.Length; i += 2)
                result = new LocalTextExtractor(result, templates[i], templates[i + 1]);
            return result;
        }

        public static ScriptGenerator Generator(ITemplateTextExtractor extractor, ScripterOptions options = null, StorageCollection storages = null, TestService service = null, CompiledTemplateExtractor compiled = null)
        {
            // Names are always quoted with "[" and "]"; a missing service is replaced by a new
            // TestService.
            return new ScriptGenerator(extractor, compiled, new NameEscapeResolver("[", "]"), options, service ?? new TestService(), storages);
        }

        // Runs one template over one action.
        public static string Run(string template, ActionContent content, ScripterOptions options = null, params IModelAction[] subActions)
        {
            var storages = new StorageCollection(StorageInfos.Dictionary);
            // Id 1 and template name "t" tie the action to the single template and to the message
            // lookup below.
            var action = new TestAction(1, "t", content, 1, subActions);
            var script = Generator(Templates("t", template), options, storages).GenerateScript(action);
            EditableMessageList<int> messages;
            // Only the first message is thrown; later ones are dropped.
            if (storages.TryGetContent(StorageInfos.ActionMessages, 1, out messages))
                throw new Exception(messages[0].Text);
            return script;
        }
    }
}
