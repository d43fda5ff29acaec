/*
 * Returns lists of names: the macro value names, the member names of the OptionExtractor.Options
 * and PathNames enums, and an empty object-name list. Each call builds a new list.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Scripter.Engine.TemplateExtractors;

namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
  public static class ExtractorHelper
  {
    #region Public Methods

    public static List<string> GetAllMacros()
    {
      return new List<string>
             {
               "Name",
               "Value",
             };
    }

    public static List<string> GetAllOptions()
    {
      return new List<string>(Enum.GetNames(typeof (OptionExtractor.Options)));
    }

    public static List<string> GetAllPathNames()
    {
      return new List<string>(Enum.GetNames(typeof(PathNames)));
    }

    public static List<string> GetAllObjectNames()
    {
      return new List<string>
             {
             };
    }

    #endregion
  }
}
