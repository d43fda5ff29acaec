using Quest.Schema.Common.Interfaces;
using Quest.Shared.Data;

namespace DemoPlatform
{
    /// <summary>
    /// Schema service of the demo platform, the example's own stand-in for a real platform module: quotes names with [ and ]
    /// </summary>
    sealed class DemoSchemaService : SchemaService
    {
        public override NameEscapeResolver GetNameEscapeResolver(Divisor divisor)
        {
            return new NameEscapeResolver("[", "]");
        }
    }
}
