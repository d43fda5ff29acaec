/*
 * Collects values that generated C# code refers to as named constants, and hands back an
 * expression of the form Constants.<name> for each one. GetConstant reuses a stored entry when it
 * holds the same reference or an equal value; otherwise it adds the value under a new, unused
 * name. The Constants property exposes the collected pairs. InlineToken is a flag that tokens read
 * to decide whether to emit a bare expression or a full statement.
 */
using System;
using System.Collections.Generic;

namespace Quest.Schema.Common.Scripter.Engine
{
  public sealed class CSharpCodeContext
  {
    #region Constant Fields

    private const string DefaultSuffix = "Constant";

    #endregion

    #region Fields

    readonly Dictionary<string, object> m_constants;

    #endregion

    #region Constructors

    public CSharpCodeContext()
    {
      m_constants = new Dictionary<string, object>();
    }

    #endregion

    #region Properties

    public Template ParentTemplate { get; set; }

    public IEnumerable<KeyValuePair<string, object>> Constants
    {
      get
      {
        return m_constants;
      }
    }

    public bool InlineToken { get; set; }

    #endregion

    #region Public Methods

    public string GetConstant<T>(T value)
    {
      return GetConstant(value, null, null);
    }

    public string GetConstant<T>(T value, string nameSuffix)
    {
      return GetConstant(value, nameSuffix, null);
    }

    public string GetConstant<T>(T value, Func<T, T, bool> comparison)
    {
      return GetConstant(value, null, comparison);
    }

    public string GetConstant<T>(T value, string nameSuffix, Func<T, T, bool> comparer)
    {
      // Without a custom comparison, equality falls back to the default comparer for T.
      comparer = (comparer ?? new Func<T, T, bool>(EqualityComparer<T>.Default.Equals));

      foreach (var item in m_constants)
      {
        // Reference identity is checked first, so a stored null or a value of another type can
        // still be matched.
        if (ReferenceEquals(item.Value, value))
          return "Constants." + item.Key;

        if (item.Value is T && comparer(value, (T) item.Value))
          return "Constants." + item.Key;
      }

      if (string.IsNullOrEmpty(nameSuffix))
        nameSuffix = DefaultSuffix;

      var number = 1;
      var constName = nameSuffix;

      // Names are tried as the bare suffix, then suffix1, suffix2 and so on. For example, if
      // Constant and Constant1 are taken, the new name is Constant2.
      while (m_constants.ContainsKey(constName))
        constName = string.Format("{0}{1}", nameSuffix, number++);

      m_constants.Add(constName, value);

      return "Constants." + constName;
    }

    #endregion
  }
}
