// The start: opens the game's scene and reads a person's commands, one a line, on standard input.
// Arguments: a number sets the random seed; "debug" ticks Values' debugEnabled box.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        bool debug = false;
        foreach (string a in args)
        {
            int seed;
            if (int.TryParse(a, out seed)) UnityEngine.Random.InitState(seed);
            else if (a == "debug") debug = true;
        }
        Session session = new Session(debug);
        string line;
        while ((line = Console.ReadLine()) != null)
            session.Run(line);
    }
}
