/*
 * Two macro items that expose fixed values by name on top of MacroItem. MacroItemValue answers
 * "value" with the object given to its constructor, and MacroItemNamedValue also answers "name".
 * Lookups are case-insensitive, and any other name is passed to the base class. The same name sets
 * are used by both GetValue and ValueExists, so each class stays consistent between the two.
 */
namespace Quest.Schema.Common.Scripter.Engine.Tokens.Macros
{
    using System;

    using Quest.Schema.Common.Scripter.Interfaces;

    internal class MacroItemValue : MacroItem
    {
        private readonly object m_value;

        public MacroItemValue(object value)
        {
            // Stored as given; null is accepted and later returned for "value".
            m_value = value;
        }

        public override object GetValue(ScriptContext context, string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "value":
                    {
                        return m_value;
                    }
                default:
                    {
                        return base.GetValue(context, name);
                    }
            }
        }

        public override bool ValueExists(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "value":
                    return true;

                default:
                    return base.ValueExists(name);
            }
        }
    }

    internal class MacroItemNamedValue : MacroItemValue
    {
        private readonly string m_name;

        /// <summary>
        /// The value goes to the base class, which keeps answering "value", while this class adds
        /// only the "name" entry.
        /// </summary>
        public MacroItemNamedValue(string name, object value)
            : base(value)
        {
            m_name = name;
        }

        public override object GetValue(ScriptContext context, string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "name":
                    {
                        return m_name;
                    }
                default:
                    {
                        return base.GetValue(context, name);
                    }
            }
        }

        public override bool ValueExists(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "name":
                    return true;

                default:
                    return base.ValueExists(name);
            }
        }
    }
}
