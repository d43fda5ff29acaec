/*
 * Value extractor for a single object property, resolved by name through the scripter service when
 * the template is parsed. At run time, it reads the property from the action content when that
 * content is DDLPropActionContent. It yields null otherwise, or when the property has no value.
 * GetCSharpCode emits a call to the same static method.
 */
using System;
using System.Text.RegularExpressions;

using Quest.Schema.Common.Interfaces.Actions.Contents;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
  public sealed class PropertyExtractor : ValueExtractor
  {
    #region Constant Fields

    /// <summary>
    /// Only a single word is allowed, with no dots or brackets.
    /// </summary>
    static readonly Regex ms_parser =
      new Regex(@"^(?<Name>\w+)$",
                RegexOptions.Compiled | RegexOptions.Singleline);

    #endregion

    #region Public Methods

    public static object GetValue(ScriptContext context, PropertyInfo property)
    {
      var content = context.Action.Content as DDLPropActionContent;
      IPropertyValue propValue;

      if (!ReferenceEquals(content, null)
          && content.Properties.TryGetPropertyValue(property, out propValue))
        return propValue.Value;

      return null;
    }

    #endregion

    #region Fields

    readonly PropertyInfo m_property;

    #endregion

    #region Constructors

    public PropertyExtractor(string name, ScripterService service)
    {
      if (String.IsNullOrEmpty(name))
        throw new ArgumentNullException("name");

      if (!ms_parser.IsMatch(name))
        throw new Exception("Invalid property format");

      // Unknown property names fail here, at parse time, rather than when the script runs.
      if (!service.TryGetObjProperty(name, out m_property))
        throw new Exception(string.Format("Invalid property name: {0}", name));
    }

    #endregion

    #region Public Methods

    public override object GetValue(ScriptContext context)
    {
      return GetValue(context, m_property);
    }

    public override string GetCSharpCode(CSharpCodeContext context)
    {
      // The generated code refers to the property by its name under ObjProperty.Infos.
      return string.Format("PropertyExtractor.GetValue(context, ObjProperty.Infos.{0})", m_property.Name);
    }

    #endregion
  }
}
