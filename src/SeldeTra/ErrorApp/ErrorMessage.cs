namespace SeldeTra.ErrorApp
{
    /// <summary>
    /// An error the error app shows before the game recovers.
    /// </summary>
    public class ErrorMessage
    {
        public string Message { get; set; }
    }
}
