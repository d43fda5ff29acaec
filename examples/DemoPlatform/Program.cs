/*
 * Registers the demo services under "demo" and builds a generator with automatic "GO" delimiters.
 * It then scripts a nested list of actions and prints what was stored for each action id in the
 * StorageCollection that was handed to the factory.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Scripter;

namespace DemoPlatform
{
    /// <summary>
    /// Plays a platform module: registers the demo platform's services and writes a DDL script for a small model
    /// </summary>
    static class Program
    {
        static void Main()
        {
            const string platform = "demo";
            // Register inserts at the front and lookups ignore case, so a later registration for
            // "demo" is found first.
            GlobalServices.Register(platform, new DemoScripterService());
            GlobalServices.Register(platform, new DemoSchemaService());

            OptionsStorage options = new OptionsStorage();
            options.Set(CommonOptions.Script.Generator.AutoDelimiters, true);
            options.Set(CommonOptions.Script.Generator.Delimiter, "GO");
            // Both storages are kept, so Report's TryGetContent calls don't throw for a missing
            // storage.
            StorageCollection storages = new StorageCollection(StorageInfos.Dictionary);
            ScriptGenerator generator = ScriptGeneratorFactory.Create(new Divisor(platform), options.Convert(), storages);

            // Action ids must differ, since each storage keeps one content per id; "#staging"
            // marks a temporary table.
            List<DemoAction> actions = new List<DemoAction>
            {
                new DemoAction(1, "create_table", "dbo.people")
                    .Add(new DemoAction(2, "create_column", "dbo.people.id", "DataType", "int"))
                    .Add(new DemoAction(3, "create_column", "dbo.people.name", "DataType", "nvarchar", "Size", 100))
                    .Add(new DemoAction(4, "create_column", "dbo.people.nickname", "DataType", "nvarchar", "Size", 30, "Nullable", true)),
                new DemoAction(5, "drop_table", "dbo.#staging"),
                new DemoAction(6, "create_index", "dbo.people"),
            };

            Console.WriteLine(generator.GenerateScript(actions));
            Console.WriteLine();
            // Only top-level actions and their direct sub-actions are reported.
            foreach (DemoAction action in actions)
            {
                Report(storages, action, string.Empty);
                foreach (DemoAction subAction in action.SubActions)
                    Report(storages, subAction, "  ");
            }
        }

        static void Report(StorageCollection storages, DemoAction action, string indent)
        {
            ScriptLocation location;
            EditableMessageList<int> messages;
            Console.Write("{0}{1} {2}:", indent, action.Id, action.TemplateName);
            // When nothing is stored for the id, that part is left off the line.
            if (storages.TryGetContent(StorageInfos.ScriptLocations, action.Id, out location))
                Console.Write(" at {0}, length {1}", location.Offset, location.Length);
            if (storages.TryGetContent(StorageInfos.ActionMessages, action.Id, out messages))
                foreach (Message message in messages)
                    Console.Write(" error: {0}", message.Text);
            Console.WriteLine();
        }
    }
}
