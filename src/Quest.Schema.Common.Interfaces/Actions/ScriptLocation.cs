namespace Quest.Schema.Common.Interfaces.Actions
{
    /// <summary>
    /// Place of an action's text in a script
    /// </summary>
    public class ScriptLocation
    {
        private readonly int m_offset;
        private readonly int m_length;

        /// <summary>
        /// Creates a location
        /// </summary>
        /// <param name="offset">Offset of the text</param>
        /// <param name="length">Length of the text</param>
        public ScriptLocation(int offset, int length)
        {
            m_offset = offset;
            m_length = length;
        }

        /// <summary>
        /// Offset of the text
        /// </summary>
        public int Offset
        {
            get { return m_offset; }
        }

        /// <summary>
        /// Length of the text
        /// </summary>
        public int Length
        {
            get { return m_length; }
        }
    }
}
