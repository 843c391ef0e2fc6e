namespace Obderex.Toolbox.Boundary
{
    /// <summary>
    /// Base of the view models that translators exchange with the boundary requests.
    /// </summary>
    public class ViewModel
    {
    }

    /// <summary>
    /// Marks a translator for T; TypeCache finds translators by this interface's name.
    /// </summary>
    public interface IModelTranslator<T>
    {
    }
}
