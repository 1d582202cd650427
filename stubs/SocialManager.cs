// Stand-in for the social network and leaderboard service (stories, scores, invites): there is no
// network here, so each call is printed and kept; the friends a player invites are set by the host.
using System;
using System.Collections.Generic;

public class SocialManager
{
    private static readonly SocialManager instance = new SocialManager();

    /// <summary>Every call, as printed.</summary>
    public static readonly List<string> calls = new List<string>();

    /// <summary>How many friends the player picks in the invite dialog.</summary>
    public static int friendsInvited;

    public static SocialManager GetInstance()
    {
        return instance;
    }

    public void PublishFinishStory(int level, int score, Action<string> callback)
    {
        Call("story level " + level + " score " + score);
        callback("story" + calls.Count);
    }

    public void ReportScore(long score)
    {
        Call("leaderboard score " + score);
    }

    public void InviteFriends(Action<int> callback)
    {
        Call("invited " + friendsInvited + " friends");
        callback(friendsInvited);
    }

    private static void Call(string call)
    {
        calls.Add(call);
        Console.WriteLine("social: " + call);
    }
}
