/*
 * Exception thrown when a named template cannot be loaded from the template source chain.
 */
using System;

namespace Quest.Schema.Common.Scripter
{
  public class ScripterTemplateNotFoundException: Exception
  {
    public ScripterTemplateNotFoundException(string message) : base(message)
    {
    }
  }
}
