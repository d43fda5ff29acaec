namespace Quest.Schema.Common.Interfaces.Actions.Contents
{
    /// <summary>
    /// Comment of an object
    /// </summary>
    public static class Comment
    {
        /// <summary>
        /// Kinds of comment
        /// </summary>
        public enum CommentTypes
        {
            /// <summary>
            /// No comment
            /// </summary>
            None,

            /// <summary>
            /// Comment on one line
            /// </summary>
            Inline,

            /// <summary>
            /// Comment as a block
            /// </summary>
            Multiline
        }
    }
}
