// Stand-in for the phone's vibration helper: a vibration prints a line.
using System;

public static class Vibrator
{
    public static void Vibrate(long milliseconds) => Console.WriteLine($"[vibrate] {milliseconds} ms");
}
