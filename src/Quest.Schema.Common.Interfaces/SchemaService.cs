using Quest.Shared.Data;

namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// Schema service of a platform
    /// </summary>
    public abstract class SchemaService : GlobalService
    {
        /// <summary>
        /// Gets the resolver that quotes object names for the divisor
        /// </summary>
        /// <param name="divisor">Divisor</param>
        /// <returns>Name resolver</returns>
        public abstract NameEscapeResolver GetNameEscapeResolver(Divisor divisor);
    }
}
