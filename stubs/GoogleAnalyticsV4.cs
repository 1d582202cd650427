// Stand-in for the Google Analytics SDK: nothing is sent from here; each hit is printed and kept.
using System;
using System.Collections.Generic;

public class GoogleAnalyticsV4
{
    private static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    /// <summary>Every hit, as printed.</summary>
    public static readonly List<string> hits = new List<string>();

    public static GoogleAnalyticsV4 getInstance()
    {
        return instance;
    }

    public void LogScreen(string title)
    {
        Hit("screen " + title);
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        Hit("event " + category + "/" + action + "/" + label + " = " + value);
    }

    private static void Hit(string hit)
    {
        hits.Add(hit);
        Console.WriteLine("analytics: " + hit);
    }
}
