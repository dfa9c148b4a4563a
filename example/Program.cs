using System;
using System.IO;

/// <summary>
/// Plays the game from typed commands: one command a line, and after each the screen.
/// The save goes to DUNGEON_DATA_PATH, or else to a folder beside the program.
/// </summary>
public static class Program
{
    public static void Main()
    {
        string dataPath = Environment.GetEnvironmentVariable("DUNGEON_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "save");
        Directory.CreateDirectory(dataPath);
        Host host = new Host(dataPath);
        Console.WriteLine(Host.Usage);
        Console.Write(host.Screen(false));
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(host.Run(line));
        }
    }
}
