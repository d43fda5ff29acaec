/*
 * Value extractor that follows a dotted chain of property names from a starting object. The start
 * is either another extractor's value or the current action's content. The single names Info and
 * Id are read from the action itself instead. GetValue walks the chain at run time and returns
 * null as soon as any step is null. GetCSharpCode emits a call to the static GetValue, passing the
 * name array as a shared constant.
 */
using System;
using System.Text.RegularExpressions;

using Quest.Schema.Common.Scripter.Interfaces;
using Quest.Shared.Collections;
using Quest.Shared.Reflection;
using Quest.Shared.Utils;

namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
  public sealed class ObjectExtractor: ValueExtractor
  {
    #region Constant Fields

    /// <summary>
    /// Accepts one or more word segments joined by single dots, such as Owner.Name; empty segments
    /// like a..b are rejected.
    /// </summary>
    static readonly Regex ms_parser =
      new Regex(@"^(?<Name>(\w+\.)*\w+)$",
                RegexOptions.Compiled | RegexOptions.Singleline);

    #endregion

    #region Fields

    readonly string[] m_names;
    readonly ValueExtractor m_value;

    #endregion

    #region Constructors

    public ObjectExtractor(string name)
      : this(name, null)
    {
    }

    public ObjectExtractor(string name, ValueExtractor value)
    {
      if (String.IsNullOrEmpty(name))
        throw new ArgumentNullException("name");

      if (!ms_parser.IsMatch(name))
        throw new Exception("Invalid property format");

      m_value = value;

      // Splitting on dots gives the steps walked in order, so Owner.Name reads Owner first and
      // then Name.
      m_names = name.Split('.');
    }

    #endregion

    #region Public Methods

    public static object GetValue(Func<object> getter, string[] names)
    {
      return GetValue(getter.Invoke(), names);
    }

    public static object GetValue(object value, string[] names)
    {
      if (ReferenceEquals(value, null))
        return null;

      foreach (var name in names)
      {
        value = value.GetProperty(name);

        if (ReferenceEquals(value, null))
          return null;
      }
      return value;
    }

    public override object GetValue(ScriptContext context)
    {
      object value;

      if (!ReferenceEquals(m_value, null))
        value = m_value.GetValue(context);
      else
      {
        value = context.Action.Content;

        // The special names apply only when there is no inner extractor and the path has exactly
        // one segment.
        if (m_names.Length == 1)
          switch (m_names[0])
          {
            case "Info":
              return context.Action.Info;
            case "Id":
              // Id is returned only for actions that are not new; otherwise the result is null.
              if (!context.Action.IsNew)
                return context.Action.Id;
              return null;
          }
      }

      return GetValue(value, m_names);
    }

    public override string GetCSharpCode(CSharpCodeContext context)
    {
      if (ReferenceEquals(m_value, null) && m_names.Length == 1)
        switch (m_names[0])
        {
          case "Info":
            return "context.Action.Info";
          case "Id":
            return "(context.Action.IsNew ? null : (object)context.Action.Id)";
        }

      var keyName = StringHelper.CombineWithDelimiter("_", m_names);
      // The constant is named after the path joined with underscores, such as Owner_Name. Arrays
      // are compared item by item, so identical paths share one constant.
      var constantName =
        context.GetConstant(m_names,keyName,
                            (one, other) => CollectionHelper.EqualsByItems(one, other));

      if (!ReferenceEquals(m_value, null))
        return string.Format("ObjectExtractor.GetValue({0}, {1})", m_value.GetCSharpCode(context), constantName);

      return string.Format("ObjectExtractor.GetValue(context.Action.Content, {0})", constantName);
    }

    #endregion
  }
}
