namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// Base of the services a platform provides
    /// </summary>
    public abstract class GlobalService
    {
    }
}
