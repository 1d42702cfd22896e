namespace ZalveLor
{
    /// <summary>
    /// Outcome of a console command: code -1 is a warning, 0 success and 1 an error.
    /// </summary>
    public class CommandResult
    {
        public int code;
        public string message;
    }
}
