namespace Milanix.Log
{
    using System;

    /// <summary>
    /// Writes one timestamped line a message to standard output.
    /// </summary>
    public static class LogHelper
    {
        public static void Info(string message)
        {
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} INFO {message}");
        }

        public static void Error(Exception exception)
        {
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} ERROR {exception}");
        }
    }
}
