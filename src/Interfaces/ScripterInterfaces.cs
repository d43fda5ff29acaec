using Quest.Schema.Common.Scripter.Engine;

namespace Quest.Schema.Common.Scripter.Interfaces {
    /// <summary>
    /// Interface for comparing something into templates
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal abstract class TemplateComparer: ICSharpCodeGenerate {
        public abstract bool Test(ScriptContext context);
        public abstract string GetCSharpCode(CSharpCodeContext context);
    }

    /// <summary>
    /// Interface for extracting value in reference to current state
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public abstract class ValueExtractor: ICSharpCodeGenerate {
        /// <summary>
        /// Comparer2Values calls this on every Test and embeds GetCSharpCode's output as a method
        /// argument, so that output must be a C# expression.
        /// </summary>
        public abstract object GetValue(ScriptContext context);

        public abstract string GetCSharpCode(CSharpCodeContext context);
    }

    /// <summary>
    /// Interface for single template token
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public abstract class TemplateToken: ICSharpCodeGenerate {
        /// <summary>
        /// Process returns nothing, so any effect must land in the context.
        /// </summary>
        public abstract void Process(ScriptContext context);

        public abstract string GetCSharpCode(CSharpCodeContext context);
    }
}
