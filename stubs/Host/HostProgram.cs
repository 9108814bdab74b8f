// Stand-in for the Unity player: one command a line from standard input, one frame after each.
using System;

public static class HostProgram
{
    public static void Main()
    {
        HostConsole host = new HostConsole();
        string line;
        while (!host.done && (line = Console.ReadLine()) != null) {
            host.Execute(line);
        }
    }
}
