/*
 * A named template built from text. Construction splits off the nested templates into a local
 * container tied to the given parent container, then turns the unnamed body into a token list.
 * Process makes that local container the context's current container while the tokens are written,
 * and brings back the caller's state afterwards. GetCSharpCode writes one static method per
 * template. The first template reached becomes the root, a void method. Nested templates become
 * string-returning methods that render into their own buffer. Their names come from the root's
 * GetLocalTemplateCSharpName, and the root appends them after its own method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Quest.Schema.Common.Scripter.Interfaces;
using Quest.Schema.Common.Scripter.Engine.Parsers;

namespace Quest.Schema.Common.Scripter.Engine
{
    /// <summary>
    /// Template
    /// </summary>
    public sealed class Template: TemplateToken
    {
        #region Fields --------------------------------------------------------

        // Контейнер
        private readonly TemplateContainerLocal m_container;

        // Имя
        private readonly string m_name;

        // Токены
        private readonly List<TemplateToken> m_tokens;
        #endregion Fields

        #region Constructors --------------------------------------------------

        /// <summary>
        /// Создаёт экземпляр с указанием имени и текста шаблона
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="text">Текст шаблона</param>
        /// <param name="service">Сервис</param>
        public Template(string name, string text, ScripterService service)
            : this(null, name, text, service)
        {

        }
        
        /// <summary>
        /// The container may be null; the public constructor passes null for a top-level template.
        /// </summary>
        internal Template(ITemplateContainer container, string name, string text, ScripterService service)
        {
            // An empty or null name is rejected because the name identifies the template in
            // containers and in the generated C# method names.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            //
            m_name = name;
            // The local container holds this template's nested templates and is linked to the
            // given container and service.
            m_container = new TemplateContainerLocal(container, service);
            //
            // Если шаблон содержит вложенные шаблоны, прописываем их в контейнер
            //
            string templateText = string.Empty;
            var nestedTemplates = TemplateParser.SplitTemplates(text);
            foreach (var x in nestedTemplates)
            {
                // The entry with an empty key is the template's own body. Every other entry is a
                // nested template registered under its key. If several empty-key entries come
                // back, the last one wins; if there are none, the body stays empty.
                if (x.Key == string.Empty)
                {
                    templateText = x.Value;
                    continue;
                }
                //
                m_container.AddTemplate(x.Key, x.Value);
            }
            //
            // Строим список токенов
            //
            m_tokens = new List<TemplateToken>();
            // The tokens are parsed once, here, and reused by every Process and GetCSharpCode
            // call.
            foreach (var token in TemplateParser.GetTokens(templateText, service))
            {
                m_tokens.Add(token);
            }
        }
        #endregion Constructors

        #region Properties ----------------------------------------------------

        /// <summary>
        /// Получает имя шаблона
        /// </summary>
        public string Name
        {
            [DebuggerStepThrough]
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Container
        /// </summary>
        internal TemplateContainerLocal Container
        {
            [DebuggerStepThrough]
            get
            {
                return m_container;
            }
        }
        #endregion Properties

        #region ITemplateToken Members ----------------------------------------

        public override void Process(ScriptContext context)
        {
            // The save/restore pair wraps the container swap, so the caller's container comes back
            // even if a token throws.
            context.SaveContext();
            //
            try
            {
                context.Container = m_container;
                //
                ScriptGenerator.WriteScriptPart(context, m_tokens);
            }
            finally
            {
                context.RestoreContext();
            }
        }

        public override string GetCSharpCode(CSharpCodeContext context)
        {
            StringBuilder builder = new StringBuilder();
            //
            bool isRoot = object.ReferenceEquals(context.ParentTemplate, null);
            // A template counts as root when no parent is set yet. It registers itself so that
            // nested templates generated later in this call name their methods through it.
            if (isRoot)
            {
                context.ParentTemplate = this;
            }
            //
            try
            {
                // Example: a root named "main" gives "internal static void @main(ScriptContext
                // context)". A nested template "row" under that root gives "internal static string
                // @main_row(ScriptContext context)". The doubled braces are literal braces for
                // AppendFormat.
                builder.AppendFormat(@"
#region {0} 
    internal static {0} {1}(ScriptContext context) 
    {{ 
", isRoot ? "void" : "string", isRoot ? "@" + m_name : context.ParentTemplate.GetLocalTemplateCSharpName(m_name));
                //
                if (!isRoot)
                {
                    // The nested method renders into a new string writer whose start offset
                    // continues from the caller's writer position. It resets the format to its
                    // defaults, then rebinds the local context so that all following token code
                    // writes into the new buffer.
                    builder.AppendLine(@"
var _context = context.Copy(new ScriptWriterStringBuilder(context.Writer.StartOffset + context.Writer.Length));
_context.Format.RestoreDefaults();
var oldContext = context;
context = _context;
");
                }
                //
                foreach (var token in m_tokens)
                {
                    builder.AppendLine(token.GetCSharpCode(context));
                }
                //
                if (!isRoot)
                {
                    // The nested method returns the buffered text and puts back the caller's
                    // context, so the caller decides where the text goes.
                    builder.Append(@"
        string result = context.Writer.Value;
        context = oldContext;
        return result;
");
                }
                //
                builder.Append(@"
    } 
    #endregion
");
                //
                if (isRoot)
                {
                    // Nested templates are emitted only by the root, after its method has been
                    // closed. This makes them sibling methods in the generated class rather than
                    // nested code.
                    foreach (Template template in m_container.GetTemplates())
                    {
                        builder.Append(template.GetCSharpCode(context));
                    }
                }
            }
            finally
            {
                if (isRoot)
                {
                    // The root clears the parent marker in finally, so a later generation with the
                    // same context starts as a root again even if token code generation threw.
                    context.ParentTemplate = null;
                }
            }
            //
            return builder.ToString();
        }

        public override string ToString()
        {
            return m_name;
        }
        #endregion ITemplateToken Members

        #region CSharpCodeProvider Members ----------------------------------------

        internal string GetLocalTemplateCSharpName(string name)
        {
            // Example: a template "main" with local name "row" gives "@main_row". The @ prefix
            // lets names that are C# keywords still be used as identifiers.
            return string.Format("@{0}_{1}", this.Name, name);
        }
        #endregion CSharpCodeProvider Members
    }
}
