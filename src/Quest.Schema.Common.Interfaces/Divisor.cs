using System;

namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// Target platform version
    /// </summary>
    public class Divisor
    {
        private readonly string m_platform;

        /// <summary>
        /// Creates a divisor of the platform
        /// </summary>
        /// <param name="platform">Platform name</param>
        public Divisor(string platform)
        {
            if (string.IsNullOrEmpty(platform))
                throw new ArgumentNullException("platform");
            m_platform = platform;
        }

        /// <summary>
        /// Gets the platform name
        /// </summary>
        public string Platform
        {
            get { return m_platform; }
        }
    }
}
