namespace Quest.Schema.Common.Scripter.Engine
{
    using System;
    using System.Diagnostics;

    using Quest.Schema.Common.Interfaces.Tree.Search;
    using Quest.Schema.Common.Scripter.Engine.ValueExtractors;

    /// <summary>
    /// Single name info
    /// </summary>
    public struct NameInfo : IEquatable<NameInfo>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool m_quoted;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PathNames m_name;

        /// <summary>
        /// Initializes instance
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="quoted">Name is quoted</param>
        public NameInfo(PathNames name, bool quoted)
        {
            m_name = name;
            m_quoted = quoted;
        }

        /// <summary>
        /// Gets a value of <see cref="Name"/>
        /// </summary>
        public PathNames Name
        {
            [DebuggerStepThrough]
            get { return m_name; }
        }

        /// <summary>
        /// Gets a value of <see cref="Quoted"/>
        /// </summary>
        public bool Quoted
        {
            [DebuggerStepThrough]
            get { return m_quoted; }
        }

        /// <summary>
        /// Gets value by current <see cref="Name"/> from this <paramref name="value"/>
        /// </summary>
        /// <param name="value">Context object to get name from</param>
        /// <param name="context">Script context</param>
        /// <returns>Value</returns>
        public object GetValue(SearchLevel<string> value, ScriptContext context)
        {
            // Type, Subtype, Skip and Empty are answered from TypeIndex or fixed values, so they
            // never reach path validation or name lookup.
            switch (m_name)
            {
                case PathNames.Type:
                    // Type applies the fixed mask to TypeIndex, while Subtype returns the whole
                    // TypeIndex.
                    return 0x7FFFC000 & value.TypeIndex;
                case PathNames.Subtype:
                    return value.TypeIndex;
                case PathNames.Skip:
                    // Skip yields null rather than an empty string. Empty is the path that yields
                    // string.Empty.
                    return null;
                case PathNames.Empty:
                    return string.Empty;
            }

            // Name is exempt from validation. Every other path name is checked against this
            // level's TypeIndex before Index is used.
            if (m_name != PathNames.Name)
            {
                context.Service.ValidatePathName(m_name, value.TypeIndex);
            }

            // An unquoted name returns the raw Index. Only a quoted name goes through
            // NameResolver, which ScriptContext accepts as null, so quoted names need a context
            // built with a resolver.
            if (!Quoted)
            {
                return value.Index;
            }

            return context.NameResolver.GetName(value.Index);
        }

        public bool Equals(NameInfo other)
        {
            // Compares the same two fields that GetHashCode combines; keep the two methods in
            // step.
            return other.m_quoted.Equals(m_quoted) && Equals(other.m_name, m_name);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            // Exact type match: only a boxed NameInfo can be equal.
            if (obj.GetType() != typeof(NameInfo))
            {
                return false;
            }
            return Equals((NameInfo)obj);
        }

        public override int GetHashCode()
        {
            // 397 is an odd prime multiplier that keeps the bool from cancelling against the enum
            // hash.
            return (m_quoted.GetHashCode()*397) ^ m_name.GetHashCode();
        }
    }
}
