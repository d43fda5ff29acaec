using System;
using System.Collections.Generic;
using System.IO;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree.Search.TreeLevels;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.Scripter.Engine;
using Quest.Schema.Common.Scripter.Engine.TemplateExtractors;
using Quest.Schema.Common.Scripter.Engine.ValueExtractors;
using Quest.Shared.Memorizing;

namespace Quest.Schema.Common.Scripter {

    /// <summary>
    /// Base class for scripter service
    /// </summary>
    public abstract class ScripterService: GlobalService {

        /// <summary>
        /// Holds the constants dictionary, which is built by FillConstantDictionary.
        /// </summary>
        private readonly ThreadSafeObjectHolder<Dictionary<string, object>> m_constants;

        protected ScripterService() {
            m_constants = new ThreadSafeObjectHolder<Dictionary<string, object>>(FillConstantDictionary);
        }

        public object GetConstant(string name) {
            object value;
            // The name is lowercased before lookup, so constants are found only if their keys are
            // stored in lower case. A null name throws.
            return m_constants.Value.TryGetValue(name.ToLowerInvariant(), out value) ? value : null;
        }

        public IEnumerable<string> GetAllConstantsNames() {
            // Keys are returned as stored, which means in lower case if lookups are to find them.
            return m_constants.Value.Keys;
        }

        /// <summary>
        /// Gets available type extensions
        /// </summary>
        /// <param name="typeName">type name</param>
        /// <returns>list of extension names</returns>
        public IEnumerable<string> GetAllObjTypeSybtypesNames(string typeName) {
            TypeInfo type;
            if (!TryGetObjType(typeName, out type)) {
                // An unknown type name yields an empty sequence rather than an error.
                yield break;
            }

            foreach (var extensionInfo in type.ExtensionInfos) {
                foreach (var kind in extensionInfo.Extensions) {
                    // Zero kinds are skipped and yield no name.
                    if (kind == 0) {
                        continue;
                    }
                    yield return extensionInfo.GetName(kind);
                }
            }
        }

        /// <summary>
        /// Returns an extractor based on file system (folders) containing template files (files ending with '.tpl')
        /// </summary>
        /// <param name="divisor">divisor to create extractor for</param>
        /// <param name="startPath">path to the folder corresponding to the base divisor</param>
        /// <returns>composite file based extractor</returns>
        public ITemplateTextExtractor GetFileTextExtractor(Divisor divisor, string startPath) {

            var extractor = GetExtractor(divisor);
            var extractorList = new List<ITemplateTextExtractor>();

            while (extractor != null) {
                extractorList.Add(extractor);
                extractor = extractor.BaseExtractor;
            }

            // The chain is collected from this divisor's extractor down through its bases, then
            // reversed so the root comes first. Each file extractor wraps the previous one as its
            // base, so the result matches the chain's shape. Each folder is startPath combined
            // with that level's DivisorPathName.
            extractorList.Reverse();

            if (extractorList.Count == 0) {
                // Reached only if GetExtractor returned null.
                return null;
            }

            FileTextExtractor result = new FileTextExtractor(null, Path.Combine(startPath, extractorList[0].DivisorPathName));

            for (int i = 1; i < extractorList.Count; i++) {
                result = new FileTextExtractor(result, Path.Combine(startPath, extractorList[i].DivisorPathName));
            }


            return result;

        }


	    /// <summary>
	    /// The default is null, and ScriptGenerator then falls back to a new
	    /// CompiledTemplateExtractor.
	    /// </summary>
	    public virtual CompiledTemplateExtractor GetCompiledExtractor (Divisor divisor) {
			return null;
		}

        /// <summary>
        /// Gets extractor for the provided divisor. If none registered then throw exception
        /// </summary>
        /// <param name="divisor">divisor to extract for</param>
        /// <returns>extractor corresponding to the divisor</returns>
        public abstract ITemplateTextExtractor GetExtractor(Divisor divisor);

        /// <summary>
        /// Generate error message basing on the exception supplied
        /// </summary>
        /// <param name="exception">exception to generate from</param>
        /// <returns>new message to post</returns>
        public abstract Message GenerateRuntimeError(Exception exception);

        /// <summary>
        /// Calculates template name based on the model action specified
        /// </summary>
        /// <param name="action">model action to calculate from</param>
        /// <returns>new template name</returns>
        public abstract string GetActionTemplateName(IModelAction action);

        /// <summary>
        /// Resolve property info by the property name
        /// </summary>
        /// <param name="propertyName">property name to resolve</param>
        /// <param name="property">resolved property info or null if not found</param>
        /// <returns>true if property found</returns>
        public abstract bool TryGetObjProperty(string propertyName, out PropertyInfo property);

        public abstract IEnumerable<string> GetAllObjPropertyNames();

        /// <summary>
        /// Resolve type info by the type name
        /// </summary>
        /// <param name="typeName">type name to resolve</param>
        /// <param name="type">resolved type info or null if not found</param>
        /// <returns>true if type found</returns>
        public abstract bool TryGetObjType(string typeName, out TypeInfo type);

        public abstract IEnumerable<string> GetAllObjTypeNames();

        /// <summary>
        /// Resolves tree level by the level name
        /// </summary>
        /// <param name="treeLevelName">tree level to resolve</param>
        /// <param name="level">resolved level info or null</param>
        /// <returns>true if level found</returns>
        public abstract bool TryGetTreeLevel(string treeLevelName, out LevelInfo level);

        public abstract IEnumerable<string> GetAllTreeLevelNames();


        public abstract void ValidatePathName(PathNames pathName, int typeIndex);

        protected virtual void FillConstants(Dictionary<string, object> dictionary) {}

        private Dictionary<string, object> FillConstantDictionary() {
            var result = new Dictionary<string, object>();
            TemplateConstants.FillConstants(result);
            // Subclass constants are added after the common ones, so the common entries are
            // already in the dictionary when FillConstants runs.
            FillConstants(result);
            return result;
        }

    }
}
