/*
 * Enumeration of path names; ExtractorHelper.GetAllPathNames returns its member names as strings.
 */
using System;

using Quest.Schema.Common.Interfaces.Actions.Contents;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Scripter.Interfaces;

namespace Quest.Schema.Common.Scripter.Engine.ValueExtractors
{
  public enum PathNames
  {
    Type,
    Subtype,
    Name,
    Owner,
    Database,
    Server,
    Skip,
    Empty,
    Level
  }
}
