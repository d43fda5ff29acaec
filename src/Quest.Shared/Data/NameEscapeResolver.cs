using System;

namespace Quest.Shared.Data
{
    /// <summary>
    /// Quotes object names with the opening and closing quote of a platform
    /// </summary>
    public sealed class NameEscapeResolver
    {
        private readonly string m_openQuote;
        private readonly string m_closeQuote;

        /// <summary>
        /// Creates a resolver with the platform's quotes, e.g. "[" and "]"
        /// </summary>
        /// <param name="openQuote">Opening quote</param>
        /// <param name="closeQuote">Closing quote</param>
        public NameEscapeResolver(string openQuote, string closeQuote)
        {
            if (string.IsNullOrEmpty(openQuote))
                throw new ArgumentNullException("openQuote");
            if (string.IsNullOrEmpty(closeQuote))
                throw new ArgumentNullException("closeQuote");
            m_openQuote = openQuote;
            m_closeQuote = closeQuote;
        }

        /// <summary>
        /// Gets the name quoted, a closing quote inside it doubled
        /// </summary>
        /// <param name="name">Name to quote</param>
        /// <returns>Quoted name</returns>
        public string GetName(string name)
        {
            return m_openQuote + name.Replace(m_closeQuote, m_closeQuote + m_closeQuote) + m_closeQuote;
        }
    }
}
