/*
 * Fills a dictionary with the named constants available to templates: comment print types, comment
 * types, true and false, the empty string and null.
 */
using System.Collections.Generic;

using Quest.Schema.Common.Interfaces.Actions.Contents;
using Quest.Schema.Common.Interfaces.Scripter;

namespace Quest.Schema.Common.Scripter
{
  internal static class TemplateConstants
  {
    /// <summary>
    /// Uses Add, so it throws if the dictionary already holds any of these keys.
    /// </summary>
    public static void FillConstants(Dictionary<string, object> constants)
    {
      constants.Add("options_comment_print_type_automatic", CommentPrintTypes.Automatic);
      constants.Add("options_comment_print_type_forced_singleline", CommentPrintTypes.ForcedSingleline);
      constants.Add("options_comment_print_type_forced_multiline", CommentPrintTypes.ForcedMultiline);
      constants.Add("true", true);
      constants.Add("false", false);
      constants.Add("string_empty", string.Empty);
      // A dictionary value may be null, so templates can refer to null by name.
      constants.Add("null", null);
      constants.Add("comment_type_none", Comment.CommentTypes.None);
      constants.Add("comment_type_singleline", Comment.CommentTypes.Inline);
      constants.Add("comment_type_multiline", Comment.CommentTypes.Multiline);
    }
  }
}
