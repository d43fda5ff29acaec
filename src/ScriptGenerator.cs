/*
 * Turns model actions into script text. The public GenerateScript overloads wrap a
 * ScriptTextStorage or a StringBuilder in a writer, build a ScriptContext and hand off to the
 * private loop. For each action, that loop finds the action's generate delegate, writes separators
 * and group delimiters, records the span of text the action wrote, and reports failures as
 * messages on the action without stopping the run. The static helpers are used by tokens. They
 * render a token list into the current writer, into a separate string, or into equivalent C# code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Quest.Schema.Common.Scripter.Engine;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Scripter;
using Quest.Schema.Common.Scripter.Interfaces;
using Quest.Schema.Common.Scripter.Engine.TemplateExtractors;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Scripting;

namespace Quest.Schema.Common.Scripter
{
    /// <summary>
    /// Генератор скриптов по моделям
    /// </summary>
    public sealed class ScriptGenerator
    {
        #region Fields --------------------------------------------------------

        /// <summary>
        /// Global container that loads templates by name through the extractor given to the
        /// constructor.
        /// </summary>
        private readonly ITemplateContainer m_container;
        private readonly ScripterOptions m_options;
        private readonly Quest.Shared.Data.NameEscapeResolver m_nameResolver;
        private readonly ScripterService m_service;
        private readonly StorageCollection m_storages;
        private readonly CompiledTemplateExtractor m_compiledExtractor;
        #endregion Fields

        #region Constructors --------------------------------------------------
        
        /// <summary>
        /// Renders tokens into a copy of the context with its own string writer, and returns the
        /// text without touching the caller's writer. The new writer's start offset is the caller's
        /// writer StartOffset plus Length, so positions recorded inside continue from the caller's.
        /// Null or empty tokens give an empty string.
        /// </summary>
        internal static string GenerateScriptPart(ScriptContext context, IList<TemplateToken> tokens)
        {
            if (object.ReferenceEquals(tokens, null) || tokens.Count == 0)
            {
                return string.Empty;
            }
            //
            ScriptContext sub_context = context.Copy(new ScriptWriterStringBuilder(context.Writer.StartOffset + context.Writer.Length), true);
            // The copy resets its format to defaults so the fragment does not inherit the caller's
            // formatting state.
            sub_context.Format.RestoreDefaults();
            ProcessTokens(sub_context, tokens);
            return sub_context.Writer.Value;
        }

        /// <summary>
        /// Writes tokens into the caller's own writer. The save/restore pair undoes any context
        /// changes the tokens make, even when one throws.
        /// </summary>
        internal static void WriteScriptPart(ScriptContext context, IList<TemplateToken> tokens)
        {
            if (object.ReferenceEquals(tokens, null) || tokens.Count == 0)
            {
                return;
            }
            //
            context.SaveContext();
            //
            try
            {
                ProcessTokens(context, tokens);
            }
            finally
            {
                context.RestoreContext();
            }
        }

        /// <summary>
        /// Concatenates each token's C# code in order; null or empty tokens give an empty string.
        /// </summary>
        internal static string GenerateScriptPartCSharp(CSharpCodeContext context, IList<TemplateToken> tokens)
        {
            if (object.ReferenceEquals(tokens, null) || tokens.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            foreach (var token in tokens)
            {
                builder.Append(token.GetCSharpCode(context));
            }
            return builder.ToString();
        }

        // C# expression of what GenerateScriptPart returns
        internal static string GenerateScriptPartValueCSharp(CSharpCodeContext context, IList<TemplateToken> tokens)
        {
            if (object.ReferenceEquals(tokens, null) || tokens.Count == 0)
            {
                return "string.Empty";
            }
            // The generated expression calls a lambda at once, mirroring GenerateScriptPart: it
            // passes a context copy with a new string writer, resets the format, runs the token
            // code and yields the text. Inside the lambda, context refers to the copy, so the
            // token code writes there.
            return string.Format(
                "((System.Func<ScriptContext, string>)(context => {{ context.Format.RestoreDefaults(); {0} return context.Writer.Value; }}))(context.Copy(new ScriptWriterStringBuilder(context.Writer.StartOffset + context.Writer.Length), true))",
                GenerateScriptPartCSharp(context, tokens));
        }

        internal static void ProcessTokens(ScriptContext context, IList<TemplateToken> tokens)
        {
            // Tokens run in order in the given context; no save or restore happens here, so
            // callers that need isolation wrap this themselves.
            if (object.ReferenceEquals(tokens, null))
            {
                return;
            }
            //
            foreach (TemplateToken token in tokens)
            {
                token.Process(context);
            }
        }

        public ScriptGenerator(
            ITemplateTextExtractor extractor,
            CompiledTemplateExtractor compiledExtractor,
            Quest.Shared.Data.NameEscapeResolver nameResolver,
            ScripterOptions options,
            ScripterService service,
            StorageCollection storages)
        {
            m_service = service;
            m_nameResolver = nameResolver;
            // A null storage collection is replaced with one built from StorageInfos.Dictionary,
            // and null compiled extractor or options get fresh defaults. The extractor and service
            // are not checked here, but the TemplateContainerGlobal constructor throws when either
            // is null.
            m_storages = storages ?? new StorageCollection(StorageInfos.Dictionary);
            //
            m_container = new TemplateContainerGlobal(extractor, service);
            m_compiledExtractor = compiledExtractor ?? new CompiledTemplateExtractor();
            m_options = options ?? new ScripterOptions();
        }
        #endregion Constructors

        #region Properties ----------------------------------------------------

        /// <summary>
        /// Параметры
        /// </summary>
        public ScripterOptions Options
        {
            [DebuggerStepThrough]
            get
            {
                return m_options;
            }
        }

        /// <summary>
        /// Сервис
        /// </summary>
        public ScripterService Service
        {
            [DebuggerStepThrough]
            get
            {
                return m_service;
            }
        }

        /// <summary>
        /// Контейнер шаблонов
        /// </summary>
        internal ITemplateContainer Container
        {
            [DebuggerStepThrough]
            get
            {
                return m_container;
            }
        }

        internal StorageCollection Storages
        {
            [DebuggerStepThrough]
            get
            {
                return m_storages;
            }
        }
        #endregion Properties

        #region Public methods ------------------------------------------------

        /// <summary>
        /// Формирует скрипты по списке моделей
        /// </summary>
        /// <param name="storage">Хранилище скрипта</param>
        /// <param name="action">Модель для генерации</param>
        public void GenerateScript(ScriptTextStorage storage, IModelAction action)
        {
            if (object.ReferenceEquals(storage, null))
            {
                throw new ArgumentNullException("storage");
            }
            // A null storage is an error, while a null action is simply ignored and nothing is
            // written.
            if (object.ReferenceEquals(action, null))
            {
                return;
            }
            GenerateScript(storage, new IModelAction[] { action });
        }

        /// <summary>
        /// Формирует скрипты по списке моделей
        /// </summary>
        /// <param name="storage">Хранилище скрипта</param>
        /// <param name="actions">Коллекция моделей для генерации</param>
        public void GenerateScript(ScriptTextStorage storage, IEnumerable<IModelAction> actions)
        {
            if (object.ReferenceEquals(storage, null))
            {
                throw new ArgumentNullException("storage");
            }
            //
            if (object.ReferenceEquals(actions, null))
            {
                return;
            }
            // The writer starts at position 0 of the storage; the recorded action locations are
            // based on this writer's positions.
            ScriptContext context = new ScriptContext(this, m_container, m_compiledExtractor, m_nameResolver,
                new ScriptWriterStorage(storage, 0), m_options, Service);

            GenerateScript(actions, context);
        }

        /// <summary>
        /// Формирует скрипты по списке моделей
        /// </summary>
        /// <param name="action">Модель</param>
        /// <returns>Скрипт</returns>
        public string GenerateScript(IModelAction action)
        {
            // A null action yields an empty string, since the StringBuilder overload returns
            // without writing for a null action.
            StringBuilder builder = new StringBuilder();
            GenerateScript(builder, new IModelAction[] { action });
            return builder.ToString();
        }

        /// <summary>
        /// Формирует скрипты по списке моделей
        /// </summary>
        /// <param name="actions">Список моделей</param>
        /// <returns>Скрипт</returns>
        public string GenerateScript(IEnumerable<IModelAction> actions)
        {
            StringBuilder builder = new StringBuilder();
            GenerateScript(builder, actions);
            return builder.ToString();
        }
        
        /// <summary>
        /// Формирует скрипты по списке моделей
        /// </summary>
        /// <param name="storage">Хранилище скрипта</param>
        /// <param name="action">Модель</param>
        public void GenerateScript(StringBuilder storage, IModelAction action)
        {
            if (object.ReferenceEquals(storage, null))
            {
                throw new ArgumentNullException("storage");
            }
            if (object.ReferenceEquals(action, null))
            {
                return;
            }
            GenerateScript(storage, new IModelAction[] { action });
        }

        /// <summary>
        /// Формирует скрипты по списке моделей
        /// </summary>
        /// <param name="storage">Хранилище скрипта</param>
        /// <param name="actions">Список моделей</param>
        public void GenerateScript(StringBuilder storage, IEnumerable<IModelAction> actions)
        {
            if (object.ReferenceEquals(storage, null))
            {
                throw new ArgumentNullException("storage");
            }
            //
            if (object.ReferenceEquals(actions, null))
            {
                return;
            }
            // Same setup as the storage overload, but the writer appends to the caller's
            // StringBuilder.
            ScriptContext context = new ScriptContext(this, m_container, m_compiledExtractor, m_nameResolver,
                new ScriptWriterStringBuilder(storage, 0), m_options, Service);

            GenerateScript(actions, context);
        }
        
        /// <summary>
        /// Формирует скрипты по списке моделей
        /// </summary>
        /// <param name="actions">Список моделей</param>
        /// <param name="context">Контекст генерации</param>
        private static void GenerateScript(IEnumerable<IModelAction> actions, ScriptContext context)
        {
            // groupBegin means a delimiter is pending before the next action. stopped means at
            // least one action has been started, so later actions need separators. lastType holds
            // the type index of the last action that completed without error.
            bool groupBegin = false, stopped = false;
            int lastType = 0;

            foreach (IModelAction action in actions)
            {
                // Each action starts from saved context state with its declarations cleared, and
                // the finally block restores the state, so actions do not see each other's
                // settings.
                context.SaveContext();
                context.ClearDeclarations();
                //
                try
                {
                    context.Action = action;
                    var generateAction = context.GetGenerateScriptAction(action);
                    //
                    if (object.ReferenceEquals(generateAction, null))
                    {
                        throw new ApplicationException(string.Format("Template '{0}' not found", context.Service.GetActionTemplateName(action)));
                    }
                    //
                    groupBegin = groupBegin || action.Content.BeginGroup;
                    //
                    if (context.Options.AutoDelimiters && !action.Info.IgnoreAutoDelimiters)
                    {
                        groupBegin = groupBegin || !action.Info.GroupAutoDelimiters;
                    }
                    //
                    if (stopped)
                    {
                        // Example: if the previous action ended a group, "\n" and the configured
                        // delimiter are written, and lastType is reset to 0. The type check below
                        // then compares this action's type index against 0.
                        if (groupBegin)
                        {
                            context.Write("\n");
                            context.Write(context.Options.Delimiter);
                            //
                            groupBegin = false;
                            lastType = 0;
                        }
                        //
                        if (lastType != action.Info.Index)
                        {
                            context.Write("\n\n");
                        }
                        else
                        {
                            context.Write("\n");
                        }
                    }
                    //
                    stopped = true;
                    //
                    // Сохраняем положение скрипта, сгенерённого действием
                    //
                    int startScriptLocation = context.Writer.Position;
                    
                    generateAction(context);
                    //
                    int endScriptLocation = context.Writer.Position;
                    //
                    if (endScriptLocation > startScriptLocation)
                    {
                        context.SaveLocation(context.Action, new ScriptLocation(startScriptLocation, endScriptLocation - startScriptLocation));
                    }
                    //
                    groupBegin = action.Content.EndGroup;
                    //
                    if (context.Options.AutoDelimiters && !action.Info.IgnoreAutoDelimiters)
                    {
                        groupBegin = groupBegin || !action.Info.GroupAutoDelimiters;
                    }
                    //
                    lastType = action.Info.Index;
                }
                catch (Exception error)
                {
                    // Any exception is turned into a runtime error message attached to the action,
                    // and the loop goes on to the next action.
                    Message message = context.Service.GenerateRuntimeError(error);
                    context.AddMessage(action, message);
                }
                finally
                {
                    // Locations are copied to the action and its sub-actions before they are
                    // cleared, and the context state is restored even when generation failed.
                    SaveActionLocation(action, context);
                    context.ClearLocations(0);
                    context.RestoreContext();
                }
            }
            // After the last action, a pending delimiter is written once more so that the final
            // group is closed.
            if (stopped)
            {
                if (groupBegin)
                {
                    context.Write("\n");
                    context.Write(context.Options.Delimiter);
                }
            }
        }

        /// <summary>
        /// Walks the action and all sub-actions depth-first. For each one, it copies a location
        /// recorded under its Id to that action.
        /// </summary>
        private static void SaveActionLocation(IModelAction action, ScriptContext context)
        {
            ScriptLocation location;
            if (context.TryGetLocation(action.Id, out location))
            {
                context.SaveLocationToAction(action, location);
            }
            //
            foreach (IModelAction subAction in action.SubActions)
            {
                SaveActionLocation(subAction, context);
            }
        }

        #endregion Public methods
    }
}
