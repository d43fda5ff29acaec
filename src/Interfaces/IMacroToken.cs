/*
 * The base macro contract, which IMacroItem extends, reports whether a named value exists.
 */
using Quest.Schema.Common.Scripter.Engine;

namespace Quest.Schema.Common.Scripter.Interfaces
{
    public interface IMacroToken
    {
        bool ValueExists(string name);
    }
}
