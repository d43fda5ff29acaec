using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Actions.Contents;

namespace Quest.Schema.Common.Interfaces.Actions
{
    /// <summary>
    /// Action of the model that a script is generated for
    /// </summary>
    public interface IModelAction
    {
        /// <summary>
        /// Identifier of the action
        /// </summary>
        int Id { get; }

        /// <summary>
        /// The action is new: it has no identifier yet
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// Content of the action
        /// </summary>
        ActionContent Content { get; }

        /// <summary>
        /// Kind of the action
        /// </summary>
        ActionInfo Info { get; }

        /// <summary>
        /// Actions nested in this one
        /// </summary>
        IEnumerable<IModelAction> SubActions { get; }
    }
}
