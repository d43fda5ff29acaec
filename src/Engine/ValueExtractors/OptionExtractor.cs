namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
    using System;
    using System.Text.RegularExpressions;

    using Quest.Schema.Common.Scripter.Interfaces;

    /// <summary>
    /// Option extractor. Returns option values
    /// </summary>
    public sealed class OptionExtractor : ValueExtractor
    {
        private static readonly Regex ms_parser =
            new Regex(@"^(?<Name>\w+)$", RegexOptions.Compiled | RegexOptions.Singleline);
        private readonly Options m_option;

        /// <summary>
        /// Elements which could be extracted from scripter
        /// </summary>
        public enum Options
        {
            /// <summary>
            /// Defaults printing flag
            /// </summary>
            Defaults,

            /// <summary>
            /// Comment printing type
            /// </summary>
            CommentType
        }

        /// <summary>
        /// Gets option value by its name
        /// </summary>
        /// <param name="context">Script context</param>
        /// <param name="option">Name of element</param>
        /// <returns>Value</returns>
        public static object GetValue(ScriptContext context, string option)
        {
            // The name matches in any letter case, and both "commenttype" and "comment_type" are
            // accepted.
            switch (option.ToLowerInvariant())
            {
                case "defaults":
                    // Gives true or null, never false.
                    if (context.Options.PrintDefaults)
                    {
                        return true;
                    }
                    return null;
                case "commenttype":
                case "comment_type":
                    return context.Options.CommentPrintType;
                // Unknown names throw here at run time, while the constructor rejects them during
                // parsing.
                default:
                    throw new Exception(
                        string.Format("Invalid option name: {0}", option));
            }
        }

        /// <summary>
        /// Initializes instance
        /// </summary>
        /// <param name="name">Option name</param>
        public OptionExtractor(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (!ms_parser.IsMatch(name))
            {
                throw new Exception("Invalid option format");
            }

            // Initializes option
            switch (name.ToLowerInvariant())
            {
                case "defaults":
                    m_option = Options.Defaults;
                    break;
                case "commenttype":
                case "comment_type":
                    m_option = Options.CommentType;
                    break;
                default:
                    throw new Exception(
                        string.Format("Invalid option name: {0}", name));
            }
        }

        /// <summary>
        /// Gets value of element
        /// </summary>
        /// <param name="context">Script context</param>
        /// <returns>Value</returns>
        public override object GetValue(ScriptContext context)
        {
            switch (m_option)
            {
                case Options.Defaults:
                    // Same true-or-null rule as the static GetValue.
                    if (context.Options.PrintDefaults)
                    {
                        return true;
                    }
                    return null;
                case Options.CommentType:
                    return context.Options.CommentPrintType;
                default:
                    // This branch is unreachable while every Options member has a case. A new
                    // member needs a case here and in the static GetValue.
                    throw new Exception("Invalid logical branch");
            }
        }

        /// <summary>
        /// Gets compilable C# code representing instance in the runtime
        /// </summary>
        /// <param name="context">Context of compilation</param>
        /// <returns>C# code</returns>
        public override string GetCSharpCode(CSharpCodeContext context)
        {
            // Emits the enum name, e.g. "CommentType". The static GetValue lowercases it to
            // "commenttype", so both paths take the same branch.
            return string.Format("OptionExtractor.GetValue(context, \"{0}\")", m_option);
        }
    }
}
