// Stand-in for the phone's vibrator plugin (class Vibration), not the plugin itself: it buzzes nothing
// and records the length of each buzz, so the host and the tests can read them.
using System.Collections.Generic;

public static class Vibration
{
    public static readonly List<long> buzzes = new List<long>();

    public static void Vibrate(long milliseconds) => buzzes.Add(milliseconds);
}
