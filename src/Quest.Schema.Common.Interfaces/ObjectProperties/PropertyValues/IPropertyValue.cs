namespace Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues
{
    /// <summary>
    /// Value of an object's property
    /// </summary>
    public interface IPropertyValue
    {
        /// <summary>
        /// The value
        /// </summary>
        object Value { get; }
    }
}
