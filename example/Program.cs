// The start (shared/HOST.md): starts at Scenes/Logo, or at the scene named on the command line, and reads
// one command a line: wait S, tap X Y, swipe X1 Y1 X2 Y2 S, click NAME, toggle NAME, slide NAME V, show.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Player.Start(args.Length > 0 ? args[0] : "Scenes/Logo");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
            Player.Execute(line);
        }
    }
}
