using System;
using System.Linq;

/// <summary>
/// Starts the game on the stand-in engine and reads typed commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Contains("--test-device"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Host.Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(line + ": " + e.Message);
            }
        }
    }
}
