namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// Keys of the common options kept in an options storage
    /// </summary>
    public static class CommonOptions
    {
        /// <summary>
        /// Script options
        /// </summary>
        public static class Script
        {
            /// <summary>
            /// Script generator options
            /// </summary>
            public static class Generator
            {
                /// <summary>
                /// Writes delimiters between actions
                /// </summary>
                public const string AutoDelimiters = "Script.Generator.AutoDelimiters";

                /// <summary>
                /// How comments are printed
                /// </summary>
                public const string CommentPrintType = "Script.Generator.CommentPrintType";

                /// <summary>
                /// Delimiter between actions
                /// </summary>
                public const string Delimiter = "Script.Generator.Delimiter";

                /// <summary>
                /// Prints default values
                /// </summary>
                public const string PrintDefaults = "Script.Generator.PrintDefaults";
            }
        }
    }
}
