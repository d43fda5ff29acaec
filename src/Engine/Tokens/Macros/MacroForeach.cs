/*
 * Implements a foreach macro: the constructor splits text like "iterator(params)[condition] with
 * key=\"...\" {body}" into an iterator, a condition and token lists for body, begin, end,
 * delimiter and indent. Process walks the iterator's sub-contexts, keeps those that pass the
 * condition, and writes begin before the first kept item, delimiter between items, the body for
 * each, and end after them, all between SaveContext and RestoreContext. The loop parameter can
 * restrict output to the first or last kept item. GetCSharpCode emits C# source with the same
 * control flow and uses a static counter to keep the emitted variable names unique.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Scripter.Engine.Parsers;
using Quest.Schema.Common.Scripter.Interfaces;
using Quest.Shared.Collections;

namespace Quest.Schema.Common.Scripter.Engine.Tokens.Macros
{
  /// <summary>
  /// Foreach макрос
  /// </summary>
  public class MacroForeach : TemplateToken, IMacroToken
  {
    /// <summary>
    /// Produces one ScriptContext per item; AllowLocation tells ProcessItem whether the output
    /// range of each item is recorded.
    /// </summary>
    public abstract class IteratorBase
    {
      public abstract IEnumerable<ScriptContext> GetEnumerator(ScriptContext context);

      public virtual bool AllowLocation => false;
    }

    /// <summary>
    /// Yields one copy of the context for each sub-action of the current action, with Action set to
    /// that sub-action; the caller's context keeps its own Action.
    /// </summary>
    public sealed class IteratorActions : IteratorBase
    {
      #region Overrides of IEnumerator<ScriptContext>

      public override IEnumerable<ScriptContext> GetEnumerator(ScriptContext context)
      {
        foreach (var _subaction in context.Action.SubActions)
        {
          var _context = context.Copy();
          _context.Action = _subaction;

          yield return _context;
        }
      }

      /// <summary>
      /// True, so ProcessItem saves the body's written range against each sub-action.
      /// </summary>
      public override bool AllowLocation
      {
        [DebuggerStepThrough]
        get
        {
          return true;
        }
      }

      #endregion
    }

    /// <summary>
    /// Iterates over the result of a value expression, parsed once in the constructor with Property
    /// as the default namespace, so "value(Children)" reads prop::Children.
    /// </summary>
    public sealed class IteratorValues : IteratorBase
    {
      readonly ValueExtractor m_value;

      public IteratorValues(string name, ScripterService service)
      {
        m_value = ValueParser.ParseValue(name, ValueNamespaces.Property, service);
      }

      #region Overrides of IEnumerator<ScriptContext>

      public override IEnumerable<ScriptContext> GetEnumerator(ScriptContext context)
      {
        // The value is read when enumeration starts, not when the iterator is built, so it
        // reflects the context in use at that moment.
        var value = m_value.GetValue(context);

        // A null value yields nothing, so Process writes no begin, body or end.
        if (!ReferenceEquals(value, null))
        {
          // Strings and byte arrays are enumerable but are treated as one item; any other
          // IEnumerable yields one context per element, and a non-enumerable value yields a single
          // context.
          if (value is IEnumerable && !(value is string) && !(value is Byte[]))
          {
            foreach (var item in (value as IEnumerable))
            {
              var _context = context.Copy();
              // Setting ActiveMacroItem lets macro:: expressions in the body read from this item,
              // since MacroExtractor resolves through context.ActiveMacroItem.
              _context.ActiveMacroItem = new MacroItemValue(item);

              yield return _context;
            }
          }
          else
          {
            var _context = context.Copy();
            _context.ActiveMacroItem = new MacroItemValue(value);
            yield return _context;
          }
        }
      }


      #endregion
    }

    #region private static readonly Regex ms_splitter = "^\\s*((?<Iterator>\\w+)(\\((?<IteratorParams>[^)]*)\\))?(\\[(?<Condition>[^\\]]*)\\])?)\\s+?([wW][iI][tT][hH]\\s+?(?<Params>((\\w+\\s*=\\s*\\\"[^\"]*\\\")\\s*)*))?\\{(?<Body>.*)\\}\\s*$"

    /// <summary>
    /// Needs at least one whitespace character before "with" or "{", takes an optional
    /// case-insensitive "with" list of key="value" pairs, and grabs the body greedily up to the
    /// last closing brace, newlines and nested braces included; "action{x}" fails but "action {x}"
    /// matches.
    /// </summary>
    private static readonly Regex ms_splitter = new Regex(
      "^\\s*((?<Iterator>\\w+)(\\((?<IteratorParams>[^\\)]*)\\))?(\\[(?<Condition>[^\\]]*)\\])?)\\s+?([wW][iI][tT][hH]\\s+?(?<Params>((\\w+\\s*=\\s*\\\"[^\"]*\\\")\\s*)*))?\\{(?<Body>.*)\\}\\s*$",
      RegexOptions.Compiled | RegexOptions.Singleline);

    #endregion

    /// <summary>
    /// All is the zero value, so it applies whenever no loop parameter is given; First stops after
    /// the first kept item, and Last writes only the final kept item.
    /// </summary>
    private enum LoopType
    {
      All,
      First,
      Last
    }

    private readonly LoopType m_loopType;
    private readonly string m_iteratorName;
    private readonly string m_iteratorParams;

    /// <summary>
    /// These lists stay as NullList&lt;TemplateToken&gt;.Instance unless the matching
    /// with-parameter replaces them.
    /// </summary>
    private readonly IList<TemplateToken> m_begin = NullList<TemplateToken>.Instance;
    private readonly IList<TemplateToken> m_body;
    private readonly IList<TemplateToken> m_end = NullList<TemplateToken>.Instance;
    private readonly IList<TemplateToken> m_delimiter = NullList<TemplateToken>.Instance;
    private readonly IList<TemplateToken> m_indent = NullList<TemplateToken>.Instance;
    private readonly TemplateComparer m_comparer;
    private readonly IteratorBase m_iterator;

    /// <summary>
    /// Shared by all instances and only ever incremented in GetCSharpCode, so every emitted loop
    /// gets a new suffix.
    /// </summary>
    private static int ms_foreachCounter = 0;

    /// <summary>
    /// The name is matched case-insensitively; "action" must have no parameters and "value"
    /// requires them. The generated code calls this same method at run time, so both paths build
    /// identical iterators.
    /// </summary>
    public static IteratorBase GetIterator(string iterator, string iteratorParameters, ScripterService service)
    {
      switch (iterator.ToLowerInvariant())
      {
        case "action":
          if (!string.IsNullOrEmpty(iteratorParameters))
          {
            throw new Exception(string.Format("Invalid iterator param list: {0}({1})", iterator, iteratorParameters));
          }
          return new IteratorActions();
        case "value":
          if (string.IsNullOrEmpty(iteratorParameters))
          {
            throw new Exception(string.Format("Invalid iterator param list: {0}({1})", iterator, string.Empty));
          }
          return new IteratorValues(iteratorParameters, service);
        default:
          throw new Exception(string.Format("Invalid iterator name: {0}", iterator));
      }
    }

    #region public MacroForeach(string text)

    /// <summary>
    /// Конструктор объекта
    /// </summary>
    /// <param name="text">Текст макроса</param>
    public MacroForeach(string text, ScripterService service)
    {
      if (!ms_splitter.IsMatch(text))
      {
        throw new Exception("Invalid macro format");
      }

      var match = ms_splitter.Match(text);
      m_iteratorName = match.Groups["Iterator"].Value;
      m_iteratorParams = match.Groups["IteratorParams"].Value.Trim();

      var condition = match.Groups["Condition"].Value.Trim();
      var parameters = match.Groups["Params"].Value.Trim();
      var body = match.Groups["Body"].Value;

      // The iterator is built first, so a bad iterator name fails before the condition or
      // parameters are parsed.
      m_iterator = GetIterator(m_iteratorName, m_iteratorParams, service);

      if (!string.IsNullOrEmpty(condition))
      {
        m_comparer = ConditionParser.ParseCondition(condition.Trim(), service);
      }
      else
      {
        // Without a condition, ComparerTrue lets every item through.
        m_comparer = ConditionParser.ComparerTrue;
      }

      if (!string.IsNullOrEmpty(parameters))
      {
        // Unknown keys throw, and a repeated key overwrites the value set by the earlier one.
        foreach (var param in ParamsParser.GetParamValues(parameters))
        {
          switch (param.Key)
          {
            case "delimiter":
              m_delimiter = new List<TemplateToken>(TemplateParser.GetTokens(param.Value, service));
              break;
            case "indent":
              m_indent = new List<TemplateToken>(TemplateParser.GetTokens(param.Value, service));
              break;
            case "begin":
              m_begin = new List<TemplateToken>(TemplateParser.GetTokens(param.Value, service));
              break;
            case "end":
              m_end = new List<TemplateToken>(TemplateParser.GetTokens(param.Value, service));
              break;
            case "loop":
              // Enum.Parse ignores case, so "first" and "LAST" both work; an unknown name throws.
              m_loopType = (LoopType)Enum.Parse(typeof(LoopType), param.Value, true);
              break;
            default:
              throw new Exception(string.Format("Invalid parameter: '{0}'", param.Key));
          }
        }
      }

      m_body = new List<TemplateToken>(TemplateParser.GetTokens(body, service));
    }

    #endregion

    #region public override void Process(ScriptContext context)

    public override void Process(ScriptContext context)
    {
      // Counts the items that pass the condition; a value of -1 after the loop means none passed.
      int index = -1;

      // RestoreContext runs in finally, so whatever SaveContext captured is put back even if
      // writing throws.
      context.SaveContext();

      try
      {
        var indent = ScriptGenerator.GenerateScriptPart(context, m_indent);

        context.Format.Indent += indent;

        ScriptContext lastContext = null;

        // Begin and delimiter are written with the outer context, while the body is written with
        // each item's own sub-context.
        foreach (var subContext in m_iterator.GetEnumerator(context))
        {
          if (m_comparer.Test(subContext))
          {
            //Текущий индекс записи
            index++;

            // With loop=last nothing is written inside the loop; only the latest passing context
            // is kept.
            if (m_loopType == LoopType.Last)
            {
              lastContext = subContext;
              continue;
            }

            // With three passing items and loop=all, the output is begin, body1, delimiter, body2,
            // delimiter, body3, end; with loop=first it is begin, body1, end.
            if (index == 0)
            {
              ScriptGenerator.WriteScriptPart(context, m_begin);
            }
            else
            {
              ScriptGenerator.WriteScriptPart(context, m_delimiter);
            }

            ProcessItem(subContext);

            if (m_loopType == LoopType.First)
            {
              break;
            }
          }
        }

        //Обработка флажков: last и first
        if (index >= 0)
        {
          // Reaching this point needs index >= 0, so under Last lastContext has been set. Begin
          // and the last body are written with no delimiter, and end follows only when at least
          // one item passed.
          if (m_loopType == LoopType.Last)
          {
            ScriptGenerator.WriteScriptPart(context, m_begin);
            ProcessItem(lastContext);
          }

          //Запись конца
          ScriptGenerator.WriteScriptPart(context, m_end);
        }
      }
      finally
      {
        context.RestoreContext();
      }
    }

    /// <summary>
    /// Compares writer positions before and after the body. If the body went from 120 to 175, a
    /// ScriptLocation(120, 55) is saved for the item's action; nothing is saved for an empty body
    /// or for iterators whose AllowLocation is false.
    /// </summary>
    private void ProcessItem(ScriptContext context)
    {
      var position1 = context.Writer.Position;
      {
        ScriptGenerator.WriteScriptPart(context, m_body);
      }
      var position2 = context.Writer.Position;

      if (m_iterator.AllowLocation && position2 > position1)
      {
        context.SaveLocation(context.Action, new ScriptLocation(position1, position2 - position1));
      }
    }

    #endregion

    #region public override string GetCSharpCode(CSharpCodeContext context)

    /// <summary>
    /// Emits code that mirrors Process. Begin, delimiter and end are generated inline, the
    /// condition becomes a Func and the body becomes an Action whose own context parameter is the
    /// item's context.
    /// </summary>
    public override string GetCSharpCode(CSharpCodeContext context)
    {
      ms_foreachCounter++;
      // The counter is copied so that every name in this emitted block uses the same suffix, even
      // if nested tokens call GetCSharpCode and advance the static field.
      var counter = ms_foreachCounter;

      var result = new StringBuilder();

      result.AppendLine();

      result.AppendFormat("int _itemIndex_{0} = -1;\r\n", counter);

      result.AppendLine(@"context.SaveContext();");

      result.Append(@"
try
{
");

      // All, First and Last are emitted as 0, 1 and 2, the constants tested by the generated
      // checks below.
      result.AppendFormat("int m_loopType_{0} = {1};\r\n", counter,
          (m_loopType == LoopType.All) ? 0 : (m_loopType == LoopType.First) ? 1 : 2);

      result.AppendFormat("context.Format.Indent += {0};\r\n", ScriptGenerator.GenerateScriptPartValueCSharp(context, m_indent));

      result.AppendFormat("ScriptContext _lastContext_{0} = null;\r\n", counter);

      // The iterator is rebuilt at run time from its name and parameters rather than carried over
      // as an object.
      result.AppendFormat(
        "MacroForeach.IteratorBase m_iterator_{0} = MacroForeach.GetIterator(\"{1}\", \"{2}\", context.Service);\r\n",
          counter, m_iteratorName, m_iteratorParams);

      result.AppendFormat("System.Func<ScriptContext, bool> _test_{0} = context => {1};\r\n", counter, m_comparer.GetCSharpCode(context));
      result.AppendFormat("System.Action<ScriptContext> _processItem_{0} = context =>\r\n{{\r\n", counter);
      result.AppendFormat("var _position1_{0} = context.Writer.Position;\r\n", counter);
      result.AppendLine(ScriptGenerator.GenerateScriptPartCSharp(context, m_body));
      result.AppendFormat("var _position2_{0} = context.Writer.Position;\r\n", counter);

      result.AppendFormat(@"
      if (m_iterator_{0}.AllowLocation && _position2_{0} > _position1_{0})
      {{
        context.SaveLocation(context.Action, new ScriptLocation(_position1_{0}, _position2_{0} - _position1_{0}));
      }}
}};
", counter);

      // Inside the generated loop, items that fail the test are skipped and the rest are counted;
      // under loop=last the item is only remembered, and under loop=first the loop breaks after
      // one item.
      result.AppendFormat("foreach(var _context_{0} in m_iterator_{0}.GetEnumerator(context))\r\n", counter);

      result.AppendLine("{");

      result.AppendFormat(@"
            if (!_test_{0}(_context_{0}))
            {{
              continue;
            }}

            _itemIndex_{0}++;

            if (m_loopType_{0} == 2)
            {{
              _lastContext_{0} = _context_{0};
              continue;
            }}
", counter);

      result.AppendFormat(@"
            if (_itemIndex_{0} == 0)
            {{
", counter);
      result.AppendLine(ScriptGenerator.GenerateScriptPartCSharp(context, m_begin));
      result.AppendLine("}");
      result.AppendLine("else");
      result.AppendLine("{");
      result.AppendLine(ScriptGenerator.GenerateScriptPartCSharp(context, m_delimiter));
      result.AppendLine("}");
      result.AppendFormat("_processItem_{0}(_context_{0});\r\n", counter);

      result.AppendFormat(@"
            if (m_loopType_{0} == 1)
            {{
              break;
            }}
", counter);
      result.AppendLine("}");
      // Generated tail matching Process: under Last it writes begin and the remembered item, then
      // writes end whenever at least one item passed.
      result.AppendFormat(@"
      if (_itemIndex_{0} >= 0)
      {{
        if (m_loopType_{0} == 2)
        {{
", counter);
      result.AppendLine(ScriptGenerator.GenerateScriptPartCSharp(context, m_begin));
      result.AppendFormat("_processItem_{0}(_lastContext_{0});\r\n}}\r\n", counter);
      result.AppendLine(ScriptGenerator.GenerateScriptPartCSharp(context, m_end));
      result.AppendLine("}");

      result.Append(@"
      }
      finally
      {
        context.RestoreContext();
      }
");

      return result.ToString();
    }

    #endregion

    /// <summary>
    /// Foreach exposes no named values of its own, so this always returns false.
    /// </summary>
    public bool ValueExists(string name)
    {
      return false;
    }
  }
}
