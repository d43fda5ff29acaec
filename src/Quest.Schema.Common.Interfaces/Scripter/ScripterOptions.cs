namespace Quest.Schema.Common.Interfaces.Scripter
{
    /// <summary>
    /// Options of the script generator
    /// </summary>
    public class ScripterOptions
    {
        /// <summary>
        /// Generates through the platform's compiled templates
        /// </summary>
        public bool UseCompiledTemplates { get; set; }

        /// <summary>
        /// Writes the delimiter between actions
        /// </summary>
        public bool AutoDelimiters { get; set; }

        /// <summary>
        /// Prints default values
        /// </summary>
        public bool PrintDefaults { get; set; }

        /// <summary>
        /// Delimiter between actions
        /// </summary>
        public string Delimiter { get; set; }

        /// <summary>
        /// How comments are printed
        /// </summary>
        public CommentPrintTypes CommentPrintType { get; set; }
    }
}
