using System.Text;

namespace Quest.Schema.Common.Interfaces.Scripting
{
    /// <summary>
    /// Text of a script being written
    /// </summary>
    public class ScriptTextStorage
    {
        private readonly StringBuilder m_text = new StringBuilder();

        /// <summary>
        /// Gets the text written so far
        /// </summary>
        public string Value
        {
            get { return m_text.ToString(); }
        }

        /// <summary>
        /// Gets the length of the text
        /// </summary>
        public int Length
        {
            get { return m_text.Length; }
        }

        /// <summary>
        /// Appends text
        /// </summary>
        /// <param name="text">Text</param>
        public void Append(string text)
        {
            m_text.Append(text);
        }
    }
}
