namespace Quest.Schema.Common.Interfaces.Actions.Contents
{
    /// <summary>
    /// Content of an action
    /// </summary>
    public class ActionContent
    {
        /// <summary>
        /// A delimiter is written before the action
        /// </summary>
        public bool BeginGroup { get; set; }

        /// <summary>
        /// A delimiter is written after the action
        /// </summary>
        public bool EndGroup { get; set; }
    }
}
