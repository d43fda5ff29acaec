/*
 * Shared scripter helpers: value comparison with null, array and type-conversion rules, a
 * not-empty test, parsing of dotted path names into NameInfo arrays, and C# expression generation
 * for constant values. CompareValues checks nulls first, then fans out over array elements, then
 * compares single values by bit mask, by equality or after conversion. ParseNameInfos turns a path
 * such as "owner.[name]" into one NameInfo per segment, in path order. GetConstantInitCSharp
 * recurses through composite values such as NameInfo arrays and search levels, so that generated
 * code can rebuild them.
 */
namespace Quest.Schema.Common.Scripter
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Quest.Schema.Common.Interfaces;
    using Quest.Schema.Common.Interfaces.Tree.Search;
    using Quest.Schema.Common.Scripter.Engine;
    using Quest.Schema.Common.Scripter.Engine.ValueExtractors;
    using Quest.Shared.Reflection;
    using Quest.Shared.Utils;

    /// <summary>
    /// Scripter global helper
    /// </summary>
    public static class ScripterHelper
    {
        /// <summary>
        /// Matches one or more dot-separated segments, each made of word characters with an
        /// optional bracket on either side. Every segment is captured into the repeated group
        /// "Name". A segment such as "[abc" with only one bracket still passes this pattern and is
        /// rejected later in ParseNameInfos.
        /// </summary>
        private static readonly Regex ms_nameInfosParser =
            new Regex(
                @"^((?<Name>\[?\w+\]?)\.)*(?<Name>\[?\w+\]?)$",
                RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// Template file extension
        /// </summary>
        public const string TemplateExtension = ".tpl";

        /// <summary>
        /// Represents dynamic template name
        /// </summary>
        public const string DynamicTemplate = "?";

        /// <summary>
        /// Compares values
        /// </summary>
        /// <param name="value1">First value</param>
        /// <param name="value2">Second value</param>
        /// <param name="invertResult">Flag of result inversion</param>
        /// <param name="mask">Uses value masks for comparison</param>
        /// <returns>Value comparison result</returns>
        public static bool CompareValues(
            object value1, object value2, bool invertResult, bool mask)
        {
            // A null on either side yields false even when invertResult is true, so null never
            // counts as "not equal".
            if (ReferenceEquals(value1, null) || ReferenceEquals(value2, null))
            {
                return false;
            }

            if (!invertResult)
            {
                return CompareValues(value1, value2, mask);
            }
            
            return !CompareValues(value1, value2, mask);
        }

        /// <summary>
        /// Two scalars are compared directly. Array against array is true if any pair of elements
        /// matches, and array against scalar is true if any element matches. For example, {1, 2}
        /// against {3, 2} is true because 2 matches 2. An empty array never matches.
        /// </summary>
        private static bool CompareValues(object value1, object value2, bool mask)
        {
            if (!value1.GetType().IsArray && !value2.GetType().IsArray)
            {
                return TestValuesEqual(value1, value2, mask);
            }

            if (value1.GetType().IsArray && value2.GetType().IsArray)
            {
                foreach (object subValue1 in (Array)value1)
                {
                    foreach (object subValue2 in (Array)value2)
                    {
                        if (TestValuesEqual(subValue1, subValue2, mask))
                        {
                            return true;
                        }
                    }
                }
            }
            else if(value1.GetType().IsArray)
            {
                foreach (object subValue1 in (Array)value1)
                {
                    if (TestValuesEqual(subValue1, value2, mask))
                    {
                        return true;
                    }
                }
            }
            else
            {
                foreach (object subValue2 in (Array)value2)
                {
                    if (TestValuesEqual(value1, subValue2, mask))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool TestValuesEqual(object value1, object value2, bool mask)
        {
            if (mask)
            {
                // In mask mode both sides are converted to int; a value that cannot be converted,
                // such as the string "abc", throws here instead of returning false.
                int v1 = Convert.ToInt32(value1);
                int v2 = Convert.ToInt32(value2);

                return BitWorker.ContainsBitMask(v1, v2);
            }

            // Equal boxed values of the same type, or equal strings, match without any conversion.
            if (object.Equals(value1, value2))
            {
                return true;
            }

            // Equal types that were not equal above cannot become equal by conversion, so
            // conversion is skipped.
            if (value1.GetType() == value2.GetType())
            {
                return false;
            }

            // The code converts value2 to value1's type when value2 is IConvertible, and otherwise
            // tries the reverse. For example, 5 against "5" converts "5" to the int 5 and matches.
            // The current culture applies, so numeric text with separators depends on the locale.
            // Any conversion failure means no match.
            try
            {
                if (value2 is IConvertible)
                {
                    value2 = (value2 as IConvertible).ToType(value1.GetType(), CultureInfo.CurrentCulture);
                }
                else if (value1 is IConvertible)
                {
                    value1 = (value1 as IConvertible).ToType(value2.GetType(), CultureInfo.CurrentCulture);
                }
            }
            catch
            {
                return false;
            }

            // When neither side is IConvertible, nothing was converted, and this repeats the
            // earlier failed equality check.
            return object.Equals(value1, value2);
        }

        /// <summary>
        /// Compares value to be not null
        /// </summary>
        /// <param name="value">Value to compare</param>
        /// <returns>Comparison result</returns>
        public static bool CompareNotEmpty(object value)
        {
            // Only null and the empty string count as empty; whitespace strings, zero and empty
            // arrays all return true.
            if (ReferenceEquals(value, null))
            {
                return false;
            }

            string sVal = value as string;

            if (sVal != null && string.IsNullOrEmpty(sVal))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses name infos using name like: "name1.name2.[name3]"
        /// </summary>
        /// <param name="name">Path name</param>
        /// <returns>Parsed names</returns>
        public static NameInfo[] ParseNameInfos(string name)
        {
            NameInfo[] ret = new[] { new NameInfo(PathNames.Name, true) };

            if (!ms_nameInfosParser.IsMatch(name))
            {
                throw new Exception("Invalid path format");
            }

            // Captures keeps every repetition of the group in left-to-right order, so "owner.name"
            // gives two captures.
            CaptureCollection capts = ms_nameInfosParser.Match(name).Groups["Name"].Captures;

            if (capts.Count == 0)
            {
                throw new Exception("Invalid path format");
            }

            // The array length equals the number of segments, which the ret.Length checks below
            // use to tell single-segment paths from multi-segment ones.
            ret = new NameInfo[capts.Count];

            for (int i = 0; i < capts.Count; i++)
            {
                string sName = capts[i].Value;
                bool quoted = false;

                // Brackets are stripped only when the segment both starts with '[' and ends with
                // ']'. For example, "[name]" becomes a quoted Name, while "[name" throws. A
                // segment such as "name]" is left intact and fails the name switch.
                if (sName.Length > 0 && sName[0] == '[')
                {
                    if (sName[sName.Length - 1] == ']')
                    {
                        quoted = true;
                        sName = sName.Substring(1, sName.Length - 2);
                    }
                    else
                    {
                        throw new Exception("Invalid path format");
                    }
                }

                PathNames pathName;

                // Segment names are case-insensitive.
                switch (sName.ToLowerInvariant())
                {
                    case "type":
                        // "type", "subtype" and "level" are allowed only as the sole, unquoted
                        // segment, so "type" parses but "owner.type" and "[type]" throw.
                        if (quoted || ret.Length != 1)
                        {
                            throw new Exception("Invalid path format");
                        }
                        pathName = PathNames.Type;
                        break;
                    case "subtype":
                        if (quoted || ret.Length != 1)
                        {
                            throw new Exception("Invalid path format");
                        }
                        pathName = PathNames.Subtype;
                        break;
                    case "level":
                        if (quoted || ret.Length != 1)
                        {
                            throw new Exception("Invalid path format");
                        }
                        pathName = PathNames.Level;
                        break;
                    case "name":
                        pathName = PathNames.Name;
                        break;
                    case "owner":
                        pathName = PathNames.Owner;
                        break;
                    case "database":
                        pathName = PathNames.Database;
                        break;
                    case "server":
                        pathName = PathNames.Server;
                        break;
                    case "skip":
                        // "skip" and "empty" are the reverse: they need at least two segments and
                        // no brackets, so "skip.name" parses and "skip" alone throws.
                        if (quoted || ret.Length == 1)
                        {
                            throw new Exception("Invalid path format");
                        }
                        pathName = PathNames.Skip;
                        break;
                    case "empty":
                        if (quoted || ret.Length == 1)
                        {
                            throw new Exception("Invalid path format");
                        }
                        pathName = PathNames.Empty;
                        break;

                    default:
                        throw new Exception("Invalid path format");
                }

                // Order is kept as written. PathExtractor.GetValue pairs these entries with search
                // levels from the end, so the last segment reads the last level.
                ret[i] = new NameInfo(pathName, quoted);
            }

            return ret;
        }

        /// <summary>
        /// Gets C# code for constant source
        /// </summary>
        /// <param name="value">Constant value</param>
        /// <returns>Initialization expression</returns>
        public static string GetConstantInitCSharp(object value)
        {
            if (ReferenceEquals(value, null))
            {
                return "null";
            }

            if (value is string)
            {
                string sRet = value as string;

                if (sRet == string.Empty)
                {
                    return "string.Empty";
                }
                // Emits a verbatim literal with quotes doubled; for example, a"b becomes @"a""b".
                // Line breaks stay inside the literal as they are.
                return "@\"" + sRet.Replace("\"", "\"\"") + '"';
            }

            if (value is bool)
            {
                // bool.ToString gives "True" or "False", which are lowercased into the C#
                // keywords.
                return ((bool)value).ToString(CultureInfo.InvariantCulture).ToLower();
            }

            if (value is int)
            {
                // Invariant culture keeps the minus sign and digits independent of the locale.
                // Numeric types not listed here, such as double or short, fall through to the
                // final throw.
                return ((int)value).ToString(CultureInfo.InvariantCulture);
            }

            if (value is long)
            {
                return ((long)value).ToString(CultureInfo.InvariantCulture);
            }
            if (value is ulong)
            {
                return ((ulong)value).ToString(CultureInfo.InvariantCulture);
            }

            if (value is NameInfo)
            {
                // Both parts go back through this method: Name takes the enum branch and Quoted
                // the bool branch, giving text like "new NameInfo(<enum type>.Name, true)".
                NameInfo nf = (NameInfo)value;
                return string.Format(
                    "new NameInfo({0}, {1})", 
                    ScripterHelper.GetConstantInitCSharp(nf.Name),
                    ScripterHelper.GetConstantInitCSharp(nf.Quoted));
            }

            if (value is NameInfo[])
            {
                NameInfo[] nf = (NameInfo[])value;
                // The doubled braces in the format string produce literal braces around the
                // comma-joined elements.
                return string.Format(
                    "new NameInfo[]{{{0}}}",
                    StringHelper.CombineWithDelimiter(
                    ", ",
                    from src in nf
                    select ScripterHelper.GetConstantInitCSharp(src)));
            }

            if (value is string[])
            {
                // Each element uses the string branch, so null elements become "null" and empty
                // ones become "string.Empty".
                string[] nf = (string[])value;
                return string.Format(
                    "new string[]{{{0}}}",
                    StringHelper.CombineWithDelimiter(
                        ", ", from src in nf select ScripterHelper.GetConstantInitCSharp(src)));
            }

            Type type = value.GetType();
            if (type.IsEnum)
            {
                // The enum type name comes from ReflectionHelper.GetTypeFullCodeName, and the
                // member text comes from the value's ToString.
                return string.Format("{0}.{1}", ReflectionHelper.GetTypeFullCodeName(type), value);
            }

            if (value is SearchLevel<string>)
            {
                SearchLevel<string> src = (SearchLevel<string>)value;
                // Index and TypeIndex are recursed, so a member of an unsupported type makes the
                // whole constant throw.
                return string.Format(
                    "new SearchLevel<string>({0}, {1})",
                    GetConstantInitCSharp(src.Index),
                    GetConstantInitCSharp(src.TypeIndex));
            }

            if (value is SearchLevels<string>)
            {
                SearchLevels<string> src = (SearchLevels<string>)value;
                // A value for which == with SearchLevels<string>.Empty holds is emitted as that
                // static member instead of a new instance.
                if (src == SearchLevels<string>.Empty)
                {
                    return "SearchLevels<string>.Empty";
                }
                if (src.Count == 0)
                {
                    return string.Format(
                        "new SearchLevels<string>({0})",
                        GetConstantInitCSharp(src.BeginTreeLevel));
                }

                // The non-empty form uses a collection initializer with one entry per contained
                // level, each generated by the SearchLevel branch.
                return string.Format(
                    "new SearchLevels<string>({0}){{{1}}}",
                    GetConstantInitCSharp(src.BeginTreeLevel),
                    StringHelper.CombineWithDelimiter(
                        ", ",
                        from child in src
                        select GetConstantInitCSharp(child)));
            }

            // Any other type ends here, with its code name given in the message.
            throw new ApplicationException(
                string.Format(
                    "Unknown C# constant type {0} detected",
                    ReflectionHelper.GetTypeFullCodeName(type)));
        }
    }
}
