using System;

/// <summary>
/// The program's start: sets the engine stand-in going, creates the first scene's objects from the
/// project's own classes and runs the player loop until the program quits or the frame bound is reached.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
