// Starts the game and reads the player's input as typed commands, one a line (see GameHost.Help).
using System;
using UnityEngine;

static class Program
{
    static int Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        GameHost.Start();
        Console.WriteLine("game server at " + GameHost.ApiUrl + "; " + GameHost.Help.Split('\n')[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                var shown = GameHost.Run(line);
                if (shown.Length > 0) Console.WriteLine(shown);
            }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
        GameHost.Server?.Stop();
        return 0;
    }
}
