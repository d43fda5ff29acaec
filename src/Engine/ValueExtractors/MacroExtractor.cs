using System;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
  /// <summary>
  /// Макросное выражение
  /// </summary>
  public sealed class MacroExtractor : ValueExtractor
  {
    private readonly string m_value;

    #region static

    /// <summary>
    /// Возвращает локальную переменную макроса
    /// </summary>
    /// <param name="context">Контекст</param>
    /// <param name="value">Название переменной</param>
    public static object GetValue(ScriptContext context, string value)
    {
      // With no active macro item, the result is null instead of an exception.
      if (ReferenceEquals(context.ActiveMacroItem, null))
      {
        return null;
      }

      return context.ActiveMacroItem.GetValue(context, value);
    }

    #endregion

    #region MacroExtractor(string value)
    /// <summary>
    /// Конструктор объекта
    /// </summary>
    /// <param name="value">Путь</param>
    /// <exception cref="ArgumentNullException">
    /// 	<para><paramref name="value"/> is <see langword="null"/>.</para>
    /// </exception>
    public MacroExtractor(string value)
    {
      // An empty name is rejected too, and it is reported with the same ArgumentNullException as
      // null.
      if (string.IsNullOrEmpty(value))
      {
        throw new ArgumentNullException("value");
      }

      m_value = value;
    }
    #endregion

    #region public override object GetValue(ScriptContext context)

    /// <summary>
    /// Возвращает значение свойства
    /// </summary>
    /// <param name="context">Контекст</param>
    public override object GetValue(ScriptContext context)
    {
      if (ReferenceEquals(context.ActiveMacroItem, null))
      {
        return null;
      }

      return context.ActiveMacroItem.GetValue(context, m_value);
    }

    #endregion

    #region public override string GetCSharpCode(CSharpCodeContext context)

    /// <summary>
    /// Возвращает код класса
    /// </summary>
    /// <param name="context">Контекст</param>
    public override string GetCSharpCode(CSharpCodeContext context)
    {
      // The generated code defers the lookup to the static GetValue, so it resolves against
      // whichever macro item is active at run time. It expects a variable named context in scope.
      return string.Format(@"MacroExtractor.GetValue(context, ""{0}"")", m_value);
    }

    #endregion
  }
}
