using System;

// Starts the game on its first scene and reads the typed commands of the README, one a line.
public static class Program
{
    public static void Main()
    {
        var host = new Host(Console.WriteLine);
        string line;
        while (host.Running && (line = Console.ReadLine()) != null) host.Execute(line);
    }
}
