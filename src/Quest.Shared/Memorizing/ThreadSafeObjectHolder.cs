using System;

namespace Quest.Shared.Memorizing
{
    /// <summary>
    /// Holds a value computed once by a factory, under a lock, until it is cleared
    /// </summary>
    /// <typeparam name="T">Type of the value</typeparam>
    public sealed class ThreadSafeObjectHolder<T>
    {
        private readonly Func<T> m_factory;
        private readonly object m_lock = new object();
        private T m_value;
        private bool m_hasValue;

        /// <summary>
        /// Creates a holder over the factory that computes the value
        /// </summary>
        /// <param name="factory">Factory of the value</param>
        public ThreadSafeObjectHolder(Func<T> factory)
        {
            if (ReferenceEquals(factory, null))
                throw new ArgumentNullException("factory");
            m_factory = factory;
        }

        /// <summary>
        /// Gets the value, computing it at the first read after creation or after <see cref="Clear"/>
        /// </summary>
        public T Value
        {
            get
            {
                lock (m_lock)
                {
                    if (!m_hasValue)
                    {
                        m_value = m_factory();
                        m_hasValue = true;
                    }
                    return m_value;
                }
            }
        }

        /// <summary>
        /// Forgets the kept value, so that the next read computes it again
        /// </summary>
        public void Clear()
        {
            lock (m_lock)
            {
                m_value = default(T);
                m_hasValue = false;
            }
        }
    }
}
