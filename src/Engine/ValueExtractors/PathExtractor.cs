namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
    using System;
    using System.Linq;

    using Quest.Schema.Common.Interfaces.Actions.Contents;
    using Quest.Schema.Common.Interfaces.Tree.Search;
    using Quest.Schema.Common.Scripter.Interfaces;
    using Quest.Shared.Collections;
    using Quest.Shared.Utils;

    /// <summary>
    /// Path extractor returning names taken from objects of current scripting action
    /// </summary>
    public sealed class PathExtractor : ValueExtractor
    {
        private readonly NameInfo[] m_names;
        private readonly ValueExtractor m_value;
        private readonly string m_name;

        /// <summary>
        /// Gets search levels from action instance
        /// </summary>
        /// <param name="context">Script context</param>
        /// <returns>Search levels</returns>
        public static SearchLevels<string> GetSearchLevelsFromAction(ScriptContext context)
        {
            // Only DDL actions carry search levels; any other action content throws.
            DDLActionContent src = context.Action.Content as DDLActionContent;
            SearchLevels<string> ret;

            if (src != null)
            {
                ret = src.Obj;
            }
            else
            {
                throw new Exception("Invalid action type");
            }

            return ret;
        }

        /// <summary>
        /// Gets search levels from generic value
        /// </summary>
        /// <param name="obj">Value to cast to levels</param>
        /// <returns>Search levels</returns>
        public static SearchLevels<string> GetSearchLevelsFromValue(object obj)
        {
            SearchLevels<string> ret;
            // A null value fails this cast as well and ends in the same InvalidCastException.
            SearchLevels<string> src = obj as SearchLevels<string>;

            if (src != null)
            {
                ret = src;
            }
            else
            {
                throw new InvalidCastException(
                    "Cannot convert value to SearchLevels<string>");
            }

            return ret;
        }

        /// <summary>
        /// Gets value from single common object by specified path
        /// </summary>
        /// <param name="context">Script context</param>
        /// <param name="names">Name path</param>
        /// <param name="value">Object</param>
        /// <returns>Value</returns>
        public static object GetValue(
            ScriptContext context, NameInfo[] names, SearchLevels<string> value)
        {
            // A lone name reads only the innermost level, except the Level name, which returns the
            // level of the object itself.
            if (names.Length == 1)
            {
                if (names[0].Name == PathNames.Level)
                {
                    return value.ObjectLevel;
                }
                return names[0].GetValue(value.LastLevel, context);
            }

            // Names and levels line up from the end, and whichever runs out first ends the loop.
            // For names [a, b, c] over 2 levels, c reads level 1, b reads level 0 and a is
            // skipped. An empty name array returns an empty string.
            string ret = string.Empty;

            for (
                int i = names.Length - 1, j = value.Count - 1; 
                i >= 0 && j >= 0; i--, j--)
            {
                object val = names[i].GetValue(value[j], context);
                // Null parts are dropped, so they leave no empty dot segments. The string grows
                // right to left: "t" then "s.t". If every part is null the result is an empty
                // string.
                if (!ReferenceEquals(val, null))
                {
                    if (ret != string.Empty)
                    {
                        ret = '.' + ret;
                    }

                    ret = val + ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets value from single action object by specified path
        /// </summary>
        /// <param name="context">Script context</param>
        /// <param name="names">Name path</param>
        /// <returns>Name</returns>
        public static object GetValueFromAction(
            ScriptContext context, NameInfo[] names)
        {
            return GetValue(context, names, GetSearchLevelsFromAction(context));
        }


        /// <summary>
        /// Gets value from single common object by specified path
        /// </summary>
        /// <param name="context">Script context</param>
        /// <param name="objGetter">Object source getter</param>
        /// <param name="names">Name path</param>
        /// <returns>Name</returns>
        public static object GetValueFromObj(
            ScriptContext context, Func<object> objGetter, NameInfo[] names)
        {
            // The getter runs once for each evaluation, so the source object is fetched fresh
            // every time.
            return GetValueFromObj(context, objGetter(), names);
        }

        /// <summary>
        /// Gets value from single common object by specified path
        /// </summary>
        /// <param name="context">Script context</param>
        /// <param name="obj">Source object</param>
        /// <param name="names">Name path</param>
        /// <returns>Name</returns>
        public static object GetValueFromObj(
            ScriptContext context, object obj, NameInfo[] names)
        {
            return GetValue(context, names, GetSearchLevelsFromValue(obj));
        }

        /// <summary>
        /// Initializes instance
        /// </summary>
        /// <param name="name">Name</param>
        public PathExtractor(string name)
            : this(name, null)
        {
        }

        /// <summary>
        /// Initializes instance
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="value">Producer of value</param>
        public PathExtractor(string name, ValueExtractor value)
        {
            // An empty name is refused too, not only null.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            m_name = name;
            m_names = ScripterHelper.ParseNameInfos(name);
            m_value = value;
        }

        /// <summary>
        /// Gets value of element
        /// </summary>
        /// <param name="context">Script context</param>
        /// <returns>Value</returns>
        public override object GetValue(ScriptContext context)
        {
            SearchLevels<string> levels;

            // With a value producer, the path is read from whatever it yields, which must be
            // SearchLevels<string>; without one, it reads the current action.
            if (!ReferenceEquals(m_value, null))
            {
                object obj = m_value.GetValue(context);
                levels = GetSearchLevelsFromValue(obj);
            }
            else
            {
                levels = GetSearchLevelsFromAction(context);
            }

            return GetValue(context, m_names, levels);
        }

        /// <summary>
        /// Gets compilable C# code representing instance in the runtime
        /// </summary>
        /// <param name="context">Context of compilation</param>
        /// <returns>C# code</returns>
        public override string GetCSharpCode(CSharpCodeContext context)
        {
            // Quoted names get a "Q" suffix in the key, so "a" and a quoted "a" never share one
            // constant.
            string namesKey = StringHelper.CombineWithDelimiter(
                "_",
                from info in m_names
                select info.Name + (info.Quoted ? "Q" : string.Empty));

            // The comparer makes GetConstant compare name arrays item by item, not by reference.
            string sConst = context.GetConstant(
                m_names,
                namesKey,
                (NameInfo[] one, NameInfo[] other) =>
                    CollectionHelper.EqualsByItems<NameInfo>(one, other));

            // The generated call takes the same branch as GetValue, so compiled and interpreted
            // results agree.
            if (!ReferenceEquals(m_value, null))
            {
                return string.Format(
                    "PathExtractor.GetValueFromObj(context, {0}, {1})", 
                    m_value.GetCSharpCode(context), sConst);
            }

            return string.Format(
                "PathExtractor.GetValueFromAction(context, {0})", sConst);
        }
    }
}
