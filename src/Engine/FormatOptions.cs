using System.Diagnostics;
using System.Text;
using Quest.Shared.Memorizing;

namespace Quest.Schema.Common.Scripter.Engine
{
  /// <summary>
  /// Options for view the script
  /// Describes a script formatting options
  /// </summary>
  public sealed class FormatOptions
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string m_indent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool m_print;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool m_rawData;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int m_indentShiftFactor;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string m_indentShiftText;

    /// <summary>
    /// Lazily built shift text (IndentShiftText repeated IndentShiftFactor times), cached until the
    /// factor or the text changes.
    /// </summary>
    private readonly ThreadSafeObjectHolder<string> m_indentShift;

    /// <summary>
    /// Default constructor
    /// </summary>
    public FormatOptions()
    {
      m_indentShift = new ThreadSafeObjectHolder<string>(GetIndentShift);
      // Must come after the holder is created, because RestoreDefaults clears it.
      RestoreDefaults();
    }

    private FormatOptions(FormatOptions source)
    {
      m_indent = source.m_indent;
      m_print = source.m_print;
      m_rawData = source.m_rawData;
      m_indentShiftFactor = source.m_indentShiftFactor;
      m_indentShiftText = source.m_indentShiftText;

      // The clone gets its own holder instead of sharing the source's, so clearing one copy's
      // cache never touches the other. It starts empty and rebuilds on first read.
      m_indentShift = new ThreadSafeObjectHolder<string>(GetIndentShift);
    }

    /// <summary>
    /// Текст отступа
    /// </summary>
    public string Indent
    {
      [DebuggerStepThrough]
      get
      {
        return m_indent;
      }
      [DebuggerStepThrough]
      set
      {
        m_indent = value;
      }
    }

    /// <summary>
    /// Определяет значение, разрешен ли вывод текста
    /// </summary>
    public bool Print
    {
      [DebuggerStepThrough]
      get
      {
        return m_print;
      }
      [DebuggerStepThrough]
      set
      {
        m_print = value;
      }
    }

    /// <summary>
    /// Определяет значение, необходимо ли сохранять позиции определений при первом анализе шаблона
    /// </summary>
    public bool RawData
    {
      [DebuggerStepThrough]
      get
      {
        return m_rawData;
      }
      [DebuggerStepThrough]
      set
      {
        m_rawData = value;
      }
    }

    /// <summary>
    /// Фактор сдвига
    /// </summary>
    public int IndentShiftFactor
    {
      [DebuggerStepThrough]
      get
      {
        return m_indentShiftFactor;
      }
      [DebuggerStepThrough]
      set
      {
        m_indentShiftFactor = value;

        // Negative factors are stored as 0. A negative value would otherwise give the
        // StringBuilder in GetIndentShift a negative capacity, which throws.
        if (m_indentShiftFactor < 0)
        {
          m_indentShiftFactor = 0;
        }

        // Drop the cached shift so the next IndentShift read rebuilds it from the new factor.
        m_indentShift.Clear();
      }
    }

    /// <summary>
    /// Текущий текст сдвига
    /// </summary>
    public string IndentShiftText
    {
      [DebuggerStepThrough]
      get
      {
        return m_indentShiftText;
      }
      [DebuggerStepThrough]
      set
      {
        m_indentShiftText = value;
        m_indentShift.Clear();
      }
    }

    /// <summary>
    /// Текст отступа с учетом фактора сдвига
    /// </summary>
    public string IndentShift
    {
      [DebuggerStepThrough]
      get
      {
        return m_indentShift.Value;
      }
    }

    /// <summary>
    /// Возвращает копию этого объекта
    /// </summary>
    public FormatOptions Clone()
    {
      return new FormatOptions(this);
    }

    private string GetIndentShift()
    {
      // Factor 3 with text "\t" gives "\t\t\t", so the capacity is 3 * 1 = 3. Factor 0 gives an
      // empty string.
      var result = new StringBuilder(IndentShiftFactor * IndentShiftText.Length);
      for (var i = 0; i < IndentShiftFactor; i++)
      {
        result.Append(IndentShiftText);
      }

      return result.ToString();
    }

    /// <summary>
    /// Возвращает значения полей по-умолчанию
    /// </summary>
    public void RestoreDefaults()
    {
      m_indent = string.Empty;
      m_print = true;
      m_rawData = false;
      m_indentShiftFactor = 0;
      m_indentShiftText = "\t";
      // The fields above are set directly and bypass the setters, so the cache has to be cleared
      // here as well.
      m_indentShift.Clear();
    }
  }
}
