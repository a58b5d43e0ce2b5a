// The example that does the engine's part: it builds each scene in code, runs the player loop,
// and turns typed commands (stdin, one a line) into the player's input.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Boot(args);
        string line;
        while (!Host.Finished && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Host.Exec(line);
        }
        return 0;
    }
}
