namespace Quest.Schema.Common.Interfaces.Scripter
{
    /// <summary>
    /// How comments are printed
    /// </summary>
    public enum CommentPrintTypes
    {
        /// <summary>
        /// As the comment's text needs
        /// </summary>
        Automatic,

        /// <summary>
        /// Always on one line
        /// </summary>
        ForcedSingleline,

        /// <summary>
        /// Always as a block
        /// </summary>
        ForcedMultiline
    }
}
