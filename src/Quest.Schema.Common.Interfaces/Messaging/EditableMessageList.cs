using System.Collections.Generic;

namespace Quest.Schema.Common.Interfaces.Messaging
{
    /// <summary>
    /// Messages of what is keyed by TKey
    /// </summary>
    /// <typeparam name="TKey">Key type of what the messages belong to</typeparam>
    public class EditableMessageList<TKey> : List<Message>
    {
    }
}
