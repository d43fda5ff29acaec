/*
 * Namespaces in which a template value name can be resolved, such as a property or a constant.
 */
using System;

namespace Quest.Schema.Common.Scripter.Engine
{
  public enum ValueNamespaces
  {
    Property,
    Constant,
    Definition,
    Path,
    Level,
    Options,
    Type,
    Macro,
    Object,
  }
}
