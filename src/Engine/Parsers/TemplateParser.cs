/*
 * Turns template source into named sections and then into tokens. SplitTemplates cuts text into
 * sections headed by "##" lines and normalizes each body. GetTokens walks one body, emitting
 * static text between bracketed pieces and passing each {…}, #…# or <…> body to a factory.
 * FindStopIndex supplies the matching closer for each bracket, skipping nested pairs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quest.Schema.Common.Scripter.Engine.Tokens;
using Quest.Schema.Common.Scripter.Engine.Tokens.Macros;
using Quest.Schema.Common.Scripter.Interfaces;

    namespace Quest.Schema.Common.Scripter.Engine.Parsers {

    public static class TemplateParser {

        const string c_templateStart = "##";
        /// <summary>
        /// The start and stop arrays are parallel: the same index pairs an opener with its closer,
        /// so both must change together.
        /// </summary>
        static readonly char[]
            c_trimmedChars = new[] { ' ', '\t', '\r', '\n' },
            c_startChars = new[] { '{', '#', '<' },
            c_stopChars = new[] { '}', '#', '>' };
        /// <summary>
        /// A backslash directly before a line break marks a continuation, and NormalizeText deletes
        /// the pair to join the lines.
        /// </summary>
        const string c_lineContinue = "\\\r\n";
        const char c_startFormat = '{';
        const char c_startMacro = '#';
        const char c_startTemplate = '<';

        /// <summary>
        /// Text before the first header is yielded under an empty name, even when empty. Rows are
        /// cut on '\n', so trailing '\r', spaces and tabs are trimmed and a uniform "\r\n" is
        /// appended.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> SplitTemplates(string text) {
            String[] rows = text.Split(new[] {'\n'});
            string name = string.Empty;
            StringBuilder sb = new StringBuilder();

            foreach (var row in rows) {
                if (row.StartsWith(c_templateStart)) {
                    
                    yield return new KeyValuePair<string, string>(name, NormalizeText(sb.ToString()));
                    
                    sb.Length = 0;

                    // Names are trimmed and lower-cased, so "## Main" and "##main" give the same
                    // key; a header with no name throws.
                    name = row.Substring(c_templateStart.Length).Trim().ToLowerInvariant();

                    if (name == String.Empty)
                        throw new Exception ("Invalid template format");

                } else {
                    sb.Append(row.TrimEnd (c_trimmedChars)).Append("\r\n");
                }
            }

            yield return new KeyValuePair<string, string>(name, NormalizeText(sb.ToString()));
        }

        public static string NormalizeText (string text) {
            // Example: rows "a \" and "b" are stored as "a \" CRLF "b" CRLF; removing the
            // continuation and the trailing whitespace leaves "a b".
            return text.Replace(c_lineContinue, "").TrimEnd (c_trimmedChars);
        }


        /// <summary>
        /// Example: "Hi {name}!" yields static "Hi ", a format token for "name", then static "!".
        /// Empty text yields nothing.
        /// </summary>
        internal static IEnumerable<TemplateToken> GetTokens(string text, ScripterService service) {
            int startIndex = 0;

            while (startIndex < text.Length) {

                int index = text.IndexOfAny(c_startChars, startIndex);
                // Static text is emitted only when some precedes the next opener, so an opener
                // right at startIndex produces no empty static token.
                if (index < 0 || index > startIndex) {
                    int indexStop = text.IndexOfAny(c_stopChars, startIndex);
                    // A closer before the next opener means unbalanced brackets. '#' is both
                    // opener and closer, so both searches find it at the same index and it is not
                    // treated as stray.
                    if (indexStop >= 0 && (index < 0 || indexStop < index)) {
                        throw new Exception(String.Format("Invalud bracket ballance started at {0}", indexStop));
                    }

                    if (index < 0) {
                        yield return CreateStaticToken (text.Substring(startIndex, text.Length - startIndex));
                        break;
                    } else {
                        yield return CreateStaticToken (text.Substring(startIndex, index - startIndex));
                    }
                }

                startIndex = index;
                var charIndex = Array.IndexOf(c_startChars, text[startIndex]);
                char stopChar = c_stopChars[charIndex];

                int stopindex = FindStopIndex(text, stopChar, startIndex + 1);

                if (stopindex < 0) {
                    throw new Exception(String.Format("Invalud bracket ballance started at {0}", startIndex));
                }

                string body = text.Substring(startIndex + 1, stopindex - (startIndex + 1));

                switch (text[startIndex]) {
                    case c_startMacro:
                        yield return CreateMacroToken(body, service);
                        break;

                    case c_startTemplate:
                        yield return CreateTemplateToken(body);
                        break;

                    case c_startFormat:
                        yield return CreateFormatToken(body, service);
                        break;

                    default:
                        throw new Exception(String.Format("Unknown template token: '{0}'", text[startIndex]));
                }

                startIndex = stopindex + 1;
            }
        }

        /// <summary>
        /// Returns the first stopChar at nesting depth zero, or -1. Any opener met first is matched
        /// recursively and skipped, and an opener that never closes throws. The stop check comes
        /// first, so when '#' is the closer, the next '#' ends the search.
        /// </summary>
        public static int FindStopIndex(string text, char stopChar, int startIndex) {
            for (int i = startIndex; i < text.Length; i++) {
                char c = text[i];
                if (c == stopChar) {
                    return i;
                }

                int index = Array.IndexOf(c_startChars, c);
                if (index >= 0) {
                    char stopCharNested = c_stopChars[index];
                    int stopindex = FindStopIndex(text, stopCharNested, i + 1);
                    if (stopindex < 0) {
                        throw new Exception(String.Format("Invalid bracket ballance started at {0}", i));
                    }
                    i = stopindex;
                }
            }
            return -1;
        }

	    internal static TemplateToken CreateStaticToken(string text) {
            return new TokenStaticText(text);
        }

        internal static TemplateToken CreateFormatToken(string text, ScripterService service) {
            // '?' and ':' count only outside nested brackets: "a?{b:c}:d" gives condition "a",
            // true branch "{b:c}" and false branch "d".
            int questionIndex = FindStopIndex(text, '?', 0);
            if (questionIndex >= 0) {

                string condition = text.Substring(0, questionIndex);
                int colonIndex = FindStopIndex(text, ':', questionIndex + 1);

                if (colonIndex < 0) {
                    // A trailing '?', as in "x?", uses "{x}" as the true branch, while "x?y" uses
                    // "y"; both leave the false branch empty.
                    if (questionIndex + 1 == text.Length) {
                        return new TokenCondition(condition, "{" + condition + "}", string.Empty, service);
                    }

                    string expression = text.Substring(questionIndex + 1);

                    return new TokenCondition(condition, expression, string.Empty, service);
                }

                string pathIfTrue = text.Substring(questionIndex + 1, colonIndex - (questionIndex + 1));
                string pathIfFalse = text.Substring(colonIndex + 1);


                return new TokenCondition(condition, pathIfTrue, pathIfFalse, service);

            } else {
                return new TokenVariable(text, service);
            }
        }

		
        internal static TemplateToken CreateMacroToken(string text, ScripterService service) {

            // The first space, tab or line break splits name from arguments: "ForEach items" gives
            // "foreach" and "items". With no separator, the whole text is the name.
            int separator = text.IndexOfAny(c_trimmedChars);
			string macroName, macroText;
            if (separator >= 0) {
                macroName = text.Substring(0, separator).ToLowerInvariant();
                macroText = text.Substring(separator).Trim();
            } else {
                macroName = text.ToLowerInvariant();
                macroText = string.Empty;
            }

            switch (macroName) {
                case "foreach":
                    return new MacroForeach(macroText, service);

                case "switch":
                    return new MacroSwitch(macroText, service);

                case "case":
                    return new MacroCase(macroText, service);

                case "options":
                    return new MacroOptions (macroText, service);

                case "option":
                    return new MacroOption (macroText, service);

                case "define":
                    return new MacroDefine(macroText, service);

                case "undefine":
                    return new MacroUndefine(macroText);

                case "pragma":
                    return new MacroPragma(macroText);

                default:
                    throw new Exception(String.Format ("Unknown macro identifier: '{0}'", macroName));
            }
        }

        internal static TemplateToken CreateTemplateToken (string text) {
            return new TokenTemplate(text);
        }
        
        /// <summary>
        /// Returns a new list on each call. The names mirror the cases in CreateMacroToken with a
        /// '#' prefix, so the two must be kept in step.
        /// </summary>
        public static List<string> GetAllMacro()
        {
            var macroList = new List<string>();
            macroList.Add("#foreach");
            macroList.Add("#switch");
            macroList.Add("#case");
            macroList.Add("#options");
            macroList.Add("#option");
            macroList.Add("#define");
            macroList.Add("#undefine");
            macroList.Add("#pragma");
            
            return macroList;
        }

    }
}
