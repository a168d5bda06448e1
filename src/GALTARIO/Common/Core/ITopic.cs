namespace GALTARIO.Common.Core
{
    /// <summary>
    /// Marks a type that TypeConnector can publish to its listeners.
    /// </summary>
    public interface ITopic
    {
    }
}
