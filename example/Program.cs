using System;

/// <summary>
/// The start: loads the game's scene, then reads one command a line until Exit or the end of
/// input, and prints the screen after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var host = new Host();
        host.Load();
        Console.WriteLine(host.Screen());
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            host.Run(line);
            if (!host.Quit)
                Console.WriteLine(Environment.NewLine + host.Screen());
        }
    }
}
