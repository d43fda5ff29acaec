/*
 * Contract for types that produce C# source text from a CSharpCodeContext.
 */
using Quest.Schema.Common.Scripter.Engine;

namespace Quest.Schema.Common.Scripter.Interfaces
{
    public interface ICSharpCodeGenerate
    {
        string GetCSharpCode(CSharpCodeContext context);
    }
}
