/*
 * Answers the scripter's lookups for the demo platform from fixed tables. Case-insensitive
 * dictionaries hold the properties and tree levels, a switch gives the table and column types, and
 * templates are read from the assembly's "DemoPlatform.Templates" resources. The type numbers are
 * shared with DemoAction, which ORs Temporary into a level's type when its name starts with '#'.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree.Search.TreeLevels;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Interfaces.Types.Extension;
using Quest.Schema.Common.Scripter;
using Quest.Schema.Common.Scripter.Engine.TemplateExtractors;
using Quest.Schema.Common.Scripter.Engine.ValueExtractors;
using Quest.Shared.Resources;

namespace DemoPlatform
{
    /// <summary>
    /// Scripter service of the demo platform: the example's own stand-in for a real platform module
    /// </summary>
    sealed class DemoScripterService : ScripterService
    {
        /// <summary>
        /// Temporary is ORed into a type number, so a temporary table's level has type 0x8001.
        /// </summary>
        public const int OwnerType = 0x4000, TableType = 0x8000, ColumnType = 0xC000, IndexType = 0x10000, Temporary = 1;

        /// <summary>
        /// Because this dictionary is case-insensitive, Property("size") and Property("Size")
        /// return the same PropertyInfo instance. PropertyValues keys on that instance, so values
        /// set through DemoAction can be found again through TryGetObjProperty.
        /// </summary>
        private static readonly Dictionary<string, PropertyInfo> ms_properties = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase)
        {
            { "Name", new PropertyInfo("Name") },
            { "DataType", new PropertyInfo("DataType") },
            { "Size", new PropertyInfo("Size") },
            { "Nullable", new PropertyInfo("Nullable") },
        };

        /// <summary>
        /// These numbers match DemoAction's SearchLevels starting at 1: the owner is level 1 and a
        /// two-part path's object is level 2. A column path's level 3 has no name here.
        /// </summary>
        private static readonly Dictionary<string, int> ms_levels = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "owner", 1 },
            { "object", 2 },
        };

        /// <summary>
        /// Gets the property info of the name
        /// </summary>
        public static PropertyInfo Property(string name)
        {
            // Throws KeyNotFoundException for an unknown name, unlike TryGetObjProperty.
            return ms_properties[name];
        }

        public override ITemplateTextExtractor GetExtractor(Divisor divisor)
        {
            return new ResourceTextExtractor(null, new ResourceFileExtractor(typeof(DemoScripterService).Assembly, "DemoPlatform.Templates"), divisor.Platform);
        }

        public override Message GenerateRuntimeError(Exception exception)
        {
            return new Message(exception.Message);
        }

        public override string GetActionTemplateName(IModelAction action)
        {
            // The cast throws for any action that is not a DemoAction.
            return ((DemoAction)action).TemplateName;
        }

        public override bool TryGetObjProperty(string propertyName, out PropertyInfo property)
        {
            return ms_properties.TryGetValue(propertyName, out property);
        }

        public override IEnumerable<string> GetAllObjPropertyNames()
        {
            return ms_properties.Keys;
        }

        public override bool TryGetObjType(string typeName, out TypeInfo type)
        {
            switch (typeName.ToLowerInvariant())
            {
                case "table":
                    // A table's extension maps "none" to 0 and "temporary" to the Temporary flag;
                    // each call builds a new TypeInfo.
                    type = new TypeInfo(TableType, new ExtensionInfo(new Dictionary<string, int> { { "none", 0 }, { "temporary", Temporary } }));
                    return true;
                case "column":
                    type = new TypeInfo(ColumnType);
                    return true;
                default:
                    type = null;
                    return false;
            }
        }

        public override IEnumerable<string> GetAllObjTypeNames()
        {
            return new[] { "table", "column" };
        }

        public override bool TryGetTreeLevel(string treeLevelName, out LevelInfo level)
        {
            int index;
            // An unknown name leaves level null, which makes the method return false.
            level = ms_levels.TryGetValue(treeLevelName, out index) ? new LevelInfo(index) : null;
            return !ReferenceEquals(level, null);
        }

        public override IEnumerable<string> GetAllTreeLevelNames()
        {
            return ms_levels.Keys;
        }

        public override void ValidatePathName(PathNames pathName, int typeIndex)
        {
            // Only Name and Owner pass; any other path name throws.
            if (pathName != PathNames.Name && pathName != PathNames.Owner)
                throw new Exception(string.Format("Path name '{0}' is not used on the demo platform", pathName));
        }

        protected override void FillConstants(Dictionary<string, object> dictionary)
        {
            dictionary.Add("text_type", "nvarchar");
        }
    }
}
