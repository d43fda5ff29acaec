namespace Quest.Schema.Common.Interfaces.Messaging
{
    /// <summary>
    /// Message posted on an action
    /// </summary>
    public class Message
    {
        private readonly string m_text;

        /// <summary>
        /// Creates the message
        /// </summary>
        /// <param name="text">Text</param>
        public Message(string text)
        {
            m_text = text;
        }

        /// <summary>
        /// Text of the message
        /// </summary>
        public string Text
        {
            get { return m_text; }
        }
    }
}
