namespace GALTARIO.Common.Model
{
    /// <summary>
    /// Marks a listener of an Observable; the callbacks it registers are its own.
    /// </summary>
    public interface Observer
    {
    }
}
