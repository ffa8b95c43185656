// The start: registers the scenes, loads scene 0 and plays it from typed commands, one a line,
// from standard input or from the file named as argument.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Player.Boot(0);
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        while (!Player.quit && (line = input.ReadLine()) != null)
        {
            Commands.Run(line);
        }
        Debug.Flush();
    }
}
