namespace AirWare.UI.Views
{
    /// <summary>
    /// One line of the start-up warning list.
    /// </summary>
    public class Warnings
    {
        public string WarningText { get; set; }
    }
}
