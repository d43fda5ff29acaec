/*
 * Turns a value expression of the form "namespace[object]::body" into a ValueExtractor. ParseValue
 * matches the whole text against ms_splitter, takes the namespace from the optional prefix through
 * ParseNamespace or falls back to the caller's default, and builds the extractor for that
 * namespace from the body. For the path and object namespaces, the bracketed object part is parsed
 * again with the property namespace as its default, and the resulting extractor is handed to the
 * outer one. GetAllNamespaces lists the same nine prefixes that ParseNamespace accepts, each with
 * its "::" separator.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quest.Schema.Common.Scripter.Engine.ValueExtractors;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.Parsers
{
  /// <summary>
  /// Класс, предоставляющий методы синтаксического анализа выражений, возвращающих значения
  /// </summary>
  public static class ValueParser
  {
    #region private static readonly Regex ms_splitter = "^\\s*(((?<Namespace>\\w+)(\\[(?<Object>(\\w+::)?[\\w\\.]+)\\])?)::)?(?<Value>[\\[\\w\\]\\.]+)\\s*$"

    /// <summary>
    /// Выражение для разбора значения
    /// </summary>
    private static readonly Regex ms_splitter = new Regex(
      "^\\s*(((?<Namespace>\\w+)(\\[(?<Object>(\\w+::)?[\\w\\.]+)\\])?)::)?(?<Value>[\\[\\w\\]\\.]+)\\s*$",
      RegexOptions.Compiled | RegexOptions.Singleline);
    #endregion

    /// <summary>
    /// The pattern allows surrounding whitespace, an optional word prefix with an optional
    /// bracketed object (which may carry its own "ns::" prefix but no brackets), and a body of word
    /// characters, dots and square brackets; for "path[prop::Owner]::Name" it gives Namespace
    /// "path", Object "prop::Owner" and Value "Name".
    /// </summary>
    internal static ValueExtractor ParseValue(string text, ValueNamespaces defaultNamespace, ScripterService service)
    {
      // Text that does not match the whole pattern is rejected here, before any extractor is
      // built.
      if (!ms_splitter.IsMatch(text))
      {
        throw new Exception("Invalid value format");
      }

      var match = ms_splitter.Match(text);

      ValueNamespaces nm;
      // With no prefix, as in "Name", the caller's default decides; ObjectExtractor and
      // PathExtractor recursion passes Property, so a bare "Owner" means "prop::Owner".
      if (!string.IsNullOrEmpty(match.Groups["Namespace"].Value))
      {
        // ParseNamespace lowercases first, so "PROP" works, and it throws on an unknown prefix.
        nm = ParseNamespace(match.Groups["Namespace"].Value);
      }
      else
      {
        nm = defaultNamespace;
      }

      var body = match.Groups["Value"].Value;

      switch (nm)
      {
        case ValueNamespaces.Constant:
          return new ConstantExtractor(body, service);
        case ValueNamespaces.Definition:
          return new DefinitionExtractor(body);
        case ValueNamespaces.Options:
          return new OptionExtractor(body);
        case ValueNamespaces.Property:
          return new PropertyExtractor(body, service);
        case ValueNamespaces.Type:
          return new TypeExtractor(body, service);
        case ValueNamespaces.Level:
          return new LevelExtractor(body, service);
        case ValueNamespaces.Macro:
          return new MacroExtractor(body);
        case ValueNamespaces.Path:
          {
            // The Object group can only be filled when a prefix is present, and it is read only
            // for the path and object namespaces; other namespaces ignore it.
            var objectBody = match.Groups["Object"].Value;
            if (string.IsNullOrEmpty(objectBody))
            {
              return new PathExtractor(body);
            }
            else
            {
              // The object pattern excludes brackets, so this recursive call never sees an Object
              // group of its own and nesting stops at one level.
              var objectExtractor = ParseValue(objectBody, ValueNamespaces.Property, service);
              return new PathExtractor(body, objectExtractor);
            }
          }
        case ValueNamespaces.Object:
          {
            var objectBody = match.Groups["Object"].Value;

            if (string.IsNullOrEmpty(objectBody))
            {
              return new ObjectExtractor(body);
            }
            else
            {
              var objectExtractor = ParseValue(objectBody, ValueNamespaces.Property, service);
              return new ObjectExtractor(body, objectExtractor);
            }
          }
        // Reached only when the default namespace passed in is a value none of the cases above
        // handle, since ParseNamespace never returns such a value.
        default:
          throw new Exception("Invalid namespace");
      }
    }

    /// <summary>
    /// Expects the bare prefix without "::", e.g. "opt" gives Options; any other text throws.
    /// </summary>
    public static ValueNamespaces ParseNamespace(string text)
    {
      switch (text.ToLowerInvariant())
      {
        case "prop":
          return ValueNamespaces.Property;
        case "path":
          return ValueNamespaces.Path;
        case "level":
          return ValueNamespaces.Level;
        case "opt":
          return ValueNamespaces.Options;
        case "def":
          return ValueNamespaces.Definition;
        case "const":
          return ValueNamespaces.Constant;
        case "type":
          return ValueNamespaces.Type;
        case "macro":
          return ValueNamespaces.Macro;
        case "obj":
          return ValueNamespaces.Object;
        default:
          throw new Exception("Invalid namespace");
      }
    }

    /// <summary>
    /// A new list is built on each call, so callers may change it freely.
    /// </summary>
    public static List<string> GetAllNamespaces()
    {
      return new List<string> { "prop::", "path::", "level::", "type::", "const::", "opt::", "def::", "macro::", "obj::" };
    }
  }
}
