/*
 * Carries the state of one script-generation run: the generator, service, options, output writer,
 * template container and current action. Per-scope values (container, action, active macro item,
 * format) live in a nested ChangingContext. SaveContext pushes a clone of it and RestoreContext
 * pops one, so callers pair them around nested work. Locations of existing actions are kept in a
 * list keyed by action id and can be pruned by output offset. Template names resolve to
 * Action<ScriptContext> delegates through either the compiled extractor or the container. Copy
 * makes a child context that shares the location list and, optionally, the definitions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Interfaces.Actions.Storages;
using Quest.Schema.Common.Interfaces.Actions.Storages.Infos;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Scripter;
using Quest.Schema.Common.Scripter.Interfaces;
using Quest.Shared.Data;

namespace Quest.Schema.Common.Scripter.Engine
{
    public sealed class ScriptContext
    {
        /// <summary>
        /// Named values shared across templates. Copies made with linkDefinitions true hold this
        /// same dictionary, so a change made through one shows in the other.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Dictionary<string, object> m_definitions;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ScriptGenerator m_generator;

        private readonly CompiledTemplateExtractor m_compiledExtractor;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ScriptWriter m_writer;

        /// <summary>
        /// Maps an action id to the first location recorded for it. It is not readonly because Copy
        /// points the new context at this same list, so every copy reads and prunes one shared
        /// list.
        /// </summary>
        private SortedList<int, ScriptLocation> m_savedLocations;

        private readonly ScripterOptions m_options;
        private readonly ScripterService m_service;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChangingContext m_context;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Stack<ChangingContext> m_savedContexts;
        /// <summary>
        /// Computed once from the generator's storages at construction. When false,
        /// SaveLocationToAction or AddMessage respectively does nothing.
        /// </summary>
        private readonly bool m_hasLocationStorage;
        private readonly bool m_hasMessageStorage;
        private readonly NameEscapeResolver m_nameResolver;

        internal ScriptContext(ScriptGenerator generator, ITemplateContainer container, CompiledTemplateExtractor compiledExtractor, NameEscapeResolver nameResolver, ScriptWriter writer, ScripterOptions options, ScripterService service)
            : this(generator, container, compiledExtractor, nameResolver, writer, options, service, null)
        {
        }

        /// <summary>
        /// The private overload lets Copy pass in an existing definitions dictionary; null creates
        /// an empty one. nameResolver is not checked and may be null, and a null options falls back
        /// to default ScripterOptions.
        /// </summary>
        private ScriptContext(ScriptGenerator generator, ITemplateContainer container, CompiledTemplateExtractor compiledExtractor, NameEscapeResolver nameResolver, ScriptWriter writer, ScripterOptions options, ScripterService service, Dictionary<string, object> definitions)
        {
            if (ReferenceEquals(generator, null))
                throw new ArgumentNullException("generator");
            if (ReferenceEquals(container, null))
                throw new ArgumentNullException("container");
            if (ReferenceEquals(writer, null))
                throw new ArgumentNullException("writer");
            if (ReferenceEquals(compiledExtractor, null))
                throw new ArgumentNullException("compiledExtractor");
            if (ReferenceEquals(service, null))
                throw new ArgumentNullException("service");

            m_generator = generator;
            m_nameResolver = nameResolver;
            m_service = service;
            m_compiledExtractor = compiledExtractor;
            m_savedLocations = new SortedList<int, ScriptLocation>();
            m_writer = writer;
            m_options = options ?? new ScripterOptions();
            m_context = new ChangingContext();
            m_context.Container = container;
            m_savedContexts = new Stack<ChangingContext>();
            // Storages reads m_generator, so these lines must follow the generator assignment.
            m_hasLocationStorage = Storages.Contains(StorageInfos.ScriptLocations);
            m_hasMessageStorage = Storages.Contains(StorageInfos.ActionMessages);
            m_definitions = definitions ?? new Dictionary<string, object>();
        }

        public ScriptGenerator Generator
        {
            get { return m_generator; }
        }

        public ScripterService Service
        {
            [DebuggerStepThrough]
            get { return m_service; }
        }

        public ScripterOptions Options
        {
            [DebuggerStepThrough]
            get { return m_options; }
        }

        public ScriptWriter Writer
        {
            [DebuggerStepThrough]
            get { return m_writer; }
        }

        public FormatOptions Format
        {
            [DebuggerStepThrough]
            get { return m_context.Format; }
        }

        public Dictionary<string, object> Definitions
        {
            get { return m_definitions; }
        }

        public IModelAction Action
        {
            [DebuggerStepThrough]
            get { return m_context.Action; }
            [DebuggerStepThrough]
            set { m_context.Action = value; }
        }

        internal ITemplateContainer Container
        {
            [DebuggerStepThrough]
            get { return m_context.Container; }
            [DebuggerStepThrough]
            set { m_context.Container = value; }
        }

        internal StorageCollection Storages
        {
            [DebuggerStepThrough]
            get { return m_generator.Storages; }
        }

        public IMacroItem ActiveMacroItem
        {
            [DebuggerStepThrough]
            get { return m_context.ActiveMacroItem; }
            [DebuggerStepThrough]
            set { m_context.ActiveMacroItem = value; }
        }

        public NameEscapeResolver NameResolver
        {
            [DebuggerStepThrough]
            get { return m_nameResolver; }
        }

        /// <summary>
        /// Uses the current scope's format, so indent and print settings restored by RestoreContext
        /// apply to later writes.
        /// </summary>
        public void Write(string text)
        {
            m_writer.Write(text, Format);
        }

        /// <summary>
        /// The clone shares the container, action and macro item references but gets its own
        /// FormatOptions copy. The live context keeps the original, so format changes made after
        /// this call are undone by RestoreContext.
        /// </summary>
        public void SaveContext()
        {
            m_savedContexts.Push(m_context.Clone());
        }

        /// <summary>
        /// An unmatched call on an empty stack is ignored and does not throw.
        /// </summary>
        public void RestoreContext()
        {
            if (m_savedContexts.Count != 0)
                m_context = m_savedContexts.Pop();
        }

        /// <summary>
        /// Actions marked IsNew are skipped. For an existing id the first location wins, and later
        /// calls for the same action leave it unchanged.
        /// </summary>
        public void SaveLocation(IModelAction action, ScriptLocation location)
        {
            if (action.IsNew)
                return;

            if (!m_savedLocations.ContainsKey(action.Id))
                m_savedLocations.Add(action.Id, location);
        }

        /// <summary>
        /// Unlike SaveLocation, this writes into the generator's ScriptLocations storage, not the
        /// in-memory list. It does so only if that storage was present at construction.
        /// </summary>
        public void SaveLocationToAction(IModelAction action, ScriptLocation location)
        {
            if (action.IsNew)
                return;
            if (!m_hasLocationStorage)
                return;
            Storages.SetContent(StorageInfos.ScriptLocations, action.Id, location);
        }

        public void AddMessage(IModelAction action, Message message)
        {
            if (action.IsNew)
                return;
            if (!m_hasMessageStorage)
                return;
            // Read, append, write back: the message list for this action id is fetched as an edit
            // object, extended, then stored again.
            EditableMessageList<int> messages = Storages.GetEditObject(StorageInfos.ActionMessages, action.Id);
            messages.Add(message);
            Storages.SetEditObject(StorageInfos.ActionMessages, action.Id, messages);
        }

        public bool TryGetLocation(int id, out ScriptLocation location)
        {
            return m_savedLocations.TryGetValue(id, out location);
        }

        /// <summary>
        /// Walks from the end so RemoveAt does not shift entries not yet visited. The list is
        /// ordered by action id, not by offset, so every entry is checked. Example: entries at
        /// offsets 50 and 120 with startOffset 100 leave only the 50 entry.
        /// </summary>
        public void ClearLocations(int startOffset)
        {
            for (int i = m_savedLocations.Count - 1; i >= 0; i--)
                if (m_savedLocations.Values[i].Offset >= startOffset)
                    m_savedLocations.RemoveAt(i);
        }

        /// <summary>
        /// Gets the action's template name from the service, then resolves it like the string
        /// overload.
        /// </summary>
        public Action<ScriptContext> GetGenerateScriptAction(IModelAction action)
        {
            string templateName = Service.GetActionTemplateName(action);
            return GetGenerateScriptAction(templateName);
        }

        /// <summary>
        /// With UseCompiledTemplates set, only the compiled extractor decides and the container is
        /// not consulted. Otherwise the current container looks the name up and the template's
        /// Process method becomes the delegate. Either path can return null for an unknown name,
        /// and callers such as TokenTemplate must handle that.
        /// </summary>
        public Action<ScriptContext> GetGenerateScriptAction(string templateName)
        {
            if (String.IsNullOrEmpty(templateName))
                throw new ApplicationException("Template name is empty");

            if (m_options.UseCompiledTemplates)
                return m_compiledExtractor.GetGenerateScriptAction(templateName);
            Template template = m_context.Container.GetTemplate(templateName);
            if (!ReferenceEquals(template, null))
                return template.Process;
            else
                return null;
        }

        public ScriptContext Copy()
        {
            return Copy(null, true);
        }

        public ScriptContext Copy(ScriptWriter writer)
        {
            return Copy(writer, true);
        }

        /// <summary>
        /// The copy uses the given writer, or this context's writer if that is null. It starts from
        /// a clone of the current scope, so its later Action or format changes leave this context
        /// alone. Saved locations are always shared. With linkDefinitions false, definitions are
        /// copied entry by entry into a fresh dictionary, so later additions on either side stay
        /// separate.
        /// </summary>
        public ScriptContext Copy(ScriptWriter writer, bool linkDefinitions)
        {
            ScriptContext result = new ScriptContext(m_generator, m_context.Container, m_compiledExtractor, m_nameResolver, writer ?? m_writer, m_options, m_service, linkDefinitions ? m_definitions : null);
            result.m_context = m_context.Clone();
            result.m_savedLocations = m_savedLocations;
            if (!linkDefinitions)
                foreach (var item in m_definitions)
                    result.Definitions.Add(item.Key, item.Value);
            return result;
        }

        /// <summary>
        /// Also empties the dictionary for every copy linked to it.
        /// </summary>
        public void ClearDeclarations()
        {
            m_definitions.Clear();
        }


        /// <summary>
        /// Per-scope state that SaveContext, RestoreContext and Copy snapshot as a unit. Only
        /// Format is cloned deeply; the other members are shared references.
        /// </summary>
        private sealed class ChangingContext
        {

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ITemplateContainer m_container;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private IModelAction m_action;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private IMacroItem m_activeMacroItem;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly FormatOptions m_formatOptions;

            public ChangingContext()
            {
                m_formatOptions = new FormatOptions();
            }

            /// <summary>
            /// Used by Clone. FormatOptions is cloned so indent and print changes in one snapshot
            /// do not leak into another.
            /// </summary>
            private ChangingContext(ChangingContext source)
            {
                m_container = source.m_container;
                m_action = source.m_action;
                m_activeMacroItem = source.m_activeMacroItem;
                m_formatOptions = source.m_formatOptions.Clone();
            }

            public ITemplateContainer Container
            {
                [DebuggerStepThrough]
                get { return m_container; }
                [DebuggerStepThrough]
                set { m_container = value; }
            }

            public FormatOptions Format
            {
                [DebuggerStepThrough]
                get { return m_formatOptions; }
            }

            public IModelAction Action
            {
                [DebuggerStepThrough]
                get { return m_action; }
                [DebuggerStepThrough]
                set { m_action = value; }
            }

            public IMacroItem ActiveMacroItem
            {
                [DebuggerStepThrough]
                get { return m_activeMacroItem; }
                [DebuggerStepThrough]
                set { m_activeMacroItem = value; }
            }

            public ChangingContext Clone()
            {
                return new ChangingContext(this);
            }
        }
    }
}
