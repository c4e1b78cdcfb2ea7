using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// Starts the game at the main menu and reads commands, one a line, from standard input.
    /// The optional argument is the save folder.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string saveFolder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LaserMirrors");
            var session = new Session(saveFolder);
            Console.WriteLine($"Main menu. Saves in {saveFolder}. Type help for the commands.");

            string line;
            while (!session.HasQuit && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                string output = session.Execute(line);
                if (output.Length > 0)
                    Console.WriteLine(output);
            }

            if (!session.HasQuit)
                session.Execute("quit");
        }
    }
}
