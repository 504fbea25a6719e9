// The start: reads commands from standard input and prints the log as it goes.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        var commands = new Commands(true);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try { commands.Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        if (Engine.quit) Console.WriteLine("The app quit.");
    }
}
