// The console host: starts the app, then turns each line of standard input into a user action and prints the screen
// after it; the end of input leaves the app (quit). With --clean the app starts with an empty isolated store.
using System;

namespace PhoneHost
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (Array.IndexOf(args, "--clean") >= 0)
            {
                PhoneSession.ClearStorage();
            }
            PhoneSession session = PhoneSession.Start();
            Console.Write(session.Output);
            string line;
            while (!session.Closed && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected && line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line.Trim());
                }
                Console.Write(session.Run(line));
            }
            if (!session.Closed)
            {
                Console.Write(session.Run("quit"));
            }
        }
    }
}
