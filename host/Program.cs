using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game: builds the scene and runs the frame loop in real time, until stopped or for the
/// seconds given as the first argument. Keys pressed on the console reach the game as key presses.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : double.PositiveInfinity;
        GameScene.Build();
        Engine.Begin();
        Stopwatch clock = Stopwatch.StartNew();
        while (Engine.frameCount * (double)Engine.frameTime < seconds)
        {
            while (!Console.IsInputRedirected && Console.KeyAvailable)
            {
                ConsoleKey key = Console.ReadKey(true).Key;
                Input.PressKey(Enum.TryParse(key.ToString(), out KeyCode code) ? code : KeyCode.Space);
            }
            Engine.Step();
            TimeSpan wait = TimeSpan.FromSeconds(Engine.frameCount * (double)Engine.frameTime) - clock.Elapsed;
            if (wait > TimeSpan.Zero) Thread.Sleep(wait);
        }
    }
}
