/*
 * Builds ScriptGenerator instances for a divisor. The scripter and schema services are fetched
 * from GlobalServices for the divisor's platform, and they supply the default template extractor,
 * the compiled extractor and the name escape resolver. Convert copies four script generator
 * settings from an options storage into a ScripterOptions object.
 */
using System;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Scripter.Engine;

namespace Quest.Schema.Common.Scripter
{
    public static class ScriptGeneratorFactory
    {
        public static ScriptGenerator Create(Divisor divisor, Quest.Schema.Common.Interfaces.Scripter.ScripterOptions options, StorageCollection storages)
        {
            // Passing null as the extractor makes the other overload use the service's default
            // extractor for the divisor.
            return Create(divisor, null, options, storages);
        }

        public static ScriptGenerator Create(Divisor divisor, Engine.TemplateExtractors.ITemplateTextExtractor customExtractor, Quest.Schema.Common.Interfaces.Scripter.ScripterOptions options, StorageCollection storages)
        {
            var service = GlobalServices.Get<ScripterService>(divisor.Platform);
            var compiledExtractor = service.GetCompiledExtractor(divisor);
            Quest.Shared.Data.NameEscapeResolver nameResolver = GlobalServices.Get<Quest.Schema.Common.Interfaces.SchemaService>(divisor.Platform).GetNameEscapeResolver(divisor);
            // A custom extractor overrides the service's own. Null options or storages are passed
            // through, and ScriptGenerator replaces them with defaults.
            return new ScriptGenerator(customExtractor ?? service.GetExtractor(divisor), compiledExtractor, nameResolver, options, service, storages);
        }

        public static Quest.Schema.Common.Interfaces.Scripter.ScripterOptions Convert(this Quest.Schema.Common.Interfaces.Options.OptionsStorage options)
        {
            // Only the auto delimiters, comment print type, delimiter and print defaults settings
            // are copied; other options keep their ScripterOptions defaults.
            return new Quest.Schema.Common.Interfaces.Scripter.ScripterOptions()
            {
                AutoDelimiters = options.Get<bool>(CommonOptions.Script.Generator.AutoDelimiters),
                CommentPrintType = options.Get<Quest.Schema.Common.Interfaces.Scripter.CommentPrintTypes>(CommonOptions.Script.Generator.CommentPrintType),
                Delimiter = options.Get<string>(CommonOptions.Script.Generator.Delimiter),
                PrintDefaults = options.Get<bool>(CommonOptions.Script.Generator.PrintDefaults),
            };
        }
    }
}
