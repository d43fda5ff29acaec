/*
 * Formats script text and appends it to an output buffer whose absolute position is StartOffset
 * plus the current length. Write applies the scope's FormatOptions. Nothing is written when Print
 * is off, and RawData writes the text with carriage returns removed. Otherwise every line break is
 * followed by the indent shift and the indent. Two subclasses supply the buffer, one over a
 * ScriptTextStorage and one over a StringBuilder.
 */
using System.Diagnostics;
using System.Text;
using Quest.Schema.Common.Interfaces.Scripting;
using Quest.Shared.Utils;

namespace Quest.Schema.Common.Scripter.Engine
{
    public abstract class ScriptWriter
    {
        private readonly int m_startOffset;

        protected ScriptWriter(int startOffset)
        {
            m_startOffset = startOffset;
        }

        public abstract string Value { get; }

        public abstract int Length { get; }

        public int StartOffset
        {
            [DebuggerStepThrough]
            get { return m_startOffset; }
        }

        /// <summary>
        /// Absolute offset of the next character: a start offset of 100 with 20 characters written
        /// gives 120.
        /// </summary>
        public int Position
        {
            [DebuggerStepThrough]
            get { return m_startOffset + Length; }
        }

        public void Write(string text, FormatOptions format)
        {
            if (!format.Print)
                return;

            if (format.RawData)
            {
                WriteRaw(text);
                return;
            }
            // The normalized text is split on '\n'. Every line but the last is right-trimmed, and
            // the last keeps its trailing spaces. Example: parts 'a  ' and 'b' with indent '  '
            // append 'a', a newline, the shift, '  ', then 'b'.
            string[] lines = StringHelper.NormalizeEndLinesToCFFormat(text).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    Append("\n");
                    Append(format.IndentShift);
                    Append(format.Indent);
                }
                if (i < lines.Length - 1)
                    Append(lines[i].TrimEnd());
                else
                    Append(lines[i]);
            }
        }

        /// <summary>
        /// Raw mode adds no indentation and only strips '\r'.
        /// </summary>
        internal void WriteRaw(string text)
        {
            Append(text.Replace("\r", string.Empty));
        }

        internal abstract void Append(string text);
    }

    public sealed class ScriptWriterStorage : ScriptWriter
    {
        private readonly ScriptTextStorage m_storage;

        public ScriptWriterStorage(ScriptTextStorage storage, int startOffset)
            : base(startOffset)
        {
            if (ReferenceEquals(storage, null))
                throw new System.ArgumentNullException("storage");
            m_storage = storage;
        }

        public override string Value
        {
            [DebuggerStepThrough]
            get { return m_storage.Value; }
        }

        public override int Length
        {
            [DebuggerStepThrough]
            get { return m_storage.Length; }
        }

        internal override void Append(string text)
        {
            m_storage.Append(text);
        }
    }

    public sealed class ScriptWriterStringBuilder : ScriptWriter
    {
        private readonly StringBuilder m_storage;

        public ScriptWriterStringBuilder(int startOffset)
            : this(new StringBuilder(), startOffset)
        {
        }

        public ScriptWriterStringBuilder(StringBuilder storage, int startOffset)
            : base(startOffset)
        {
            if (ReferenceEquals(storage, null))
                throw new System.ArgumentNullException("storage");
            m_storage = storage;
        }

        public override string Value
        {
            [DebuggerStepThrough]
            get { return m_storage.ToString(); }
        }

        public override int Length
        {
            [DebuggerStepThrough]
            get { return m_storage.Length; }
        }

        internal override void Append(string text)
        {
            m_storage.Append(text);
        }
    }
}
