// The example: boots the game in the host and runs commands from standard input, one a line.
// dotnet run --project example -- [SCENE] [--prefs FILE]
using System;
using EngineHost;

public static class Program
{
    public static int Main(string[] args)
    {
        int scene = 1;
        string prefs = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (!int.TryParse(args[i], out scene) || scene < 1 || scene > 53)
            {
                Console.Error.WriteLine("usage: example [SCENE] [--prefs FILE]  (SCENE: 1 village, 2 map, 3..53 levels 0..50)");
                return 2;
            }
        }

        // Log lines (Debug.Log, "[game time] message") go straight to standard output.
        Session.Boot(scene, prefs);
        Host.Log = Console.Out;
        bool echo = Console.IsInputRedirected;
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (echo) Console.WriteLine("> " + line);
            if (line == "quit") break;
            string result = Session.Execute(line);
            if (result.Length > 0) Console.WriteLine(result);
        }
        return 0;
    }
}
