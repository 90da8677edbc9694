/*
 * Checks that a SetAchievement action in a PlayMaker FSM marks an entry of the static achievements
 * database as validated and, once SteamManager.Initialized is true, also sets it in
 * SteamUserStats. The constructor resets the host and clears every entry's validated flag, because
 * the database outlives each test instance. Awarder builds the FSM, and OnSteam reads back what
 * Steam holds. The AchievementsManager takes up what Steam already holds between 0.9 and 1.1
 * seconds after it is built.
 */
using Frankenstein.PlayMaker.Actions;
using StandIn;
using Steamworks;
using UnityEngine;
using Xunit;

// J34: achievements awarded from an FSM through the platform, with the shipped database.
public class AchievementTests
{
    readonly AchievementsDatabase.Achievement m_first;

    public AchievementTests()
    {
        Host.Reset();
        foreach (var a in AchievementsDatabase.achievementsDatabase.allAchievements) a.validated = false;
        m_first = AchievementsDatabase.achievementsDatabase.allAchievements[0];
    }

    /// <summary>
    /// True only when the lookup succeeds and also reports the achievement as achieved.
    /// </summary>
    static bool OnSteam(string id) { return SteamUserStats.GetAchievement(id, out bool achieved) && achieved; }

    // An FSM whose "Award" state runs SetAchievement for the name, entered on the "WIN" event.
    static PlayMakerFSM Awarder(string achievement)
    {
        return Host.Build(() =>
        {
            var fsm = new GameObject("Level end").AddComponent<PlayMakerFSM>();
            fsm.AddState("Playing");
            fsm.AddState("Award", new SetAchievement { achievementName = achievement });
            fsm.AddTransition("Playing", "WIN", "Award");
            return fsm;
        });
    }

    [Fact]
    public void AnFsmAwardsANamedAchievementOnSteamOnceThePlatformIsUp()
    {
        SteamManager.Initialized = true;
        Host.Build(() => new GameObject("Achievements").AddComponent<AchievementsManager>());
        PlayMakerFSM fsm = Awarder(m_first.name);
        Host.Run(1.1f);

        fsm.SendEvent("WIN");
        Assert.Equal("Award", fsm.ActiveStateName);
        Assert.True(m_first.validated);
        Assert.True(OnSteam(m_first.plateformID));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheManagerTakesWhatSteamHoldsAndAnAchievementIsAwardedOnlyOnce()
    {
        SteamManager.Initialized = true;
        SteamUserStats.SetAchievement(m_first.plateformID);
        Host.Build(() => new GameObject("Achievements").AddComponent<AchievementsManager>());
        Host.Run(0.9f);
        Assert.False(m_first.validated);
        Host.Run(0.2f);
        Assert.True(m_first.validated);

        // The entry is validated locally but cleared on Steam, so a second award of a validated
        // entry is shown not to write it back.
        SteamUserStats.ClearAchievement(m_first.plateformID);
        Awarder(m_first.name).SendEvent("WIN");
        Assert.False(OnSteam(m_first.plateformID));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnUnknownNameAwardsTheFirstAndWithoutSteamTheAwardIsOnlyMarked()
    {
        Host.Build(() => new GameObject("Achievements").AddComponent<AchievementsManager>());
        Host.Run(1.1f);
        // A name that matches no entry falls back to allAchievements[0]; with Initialized not yet
        // set, only the local flag changes.
        Awarder("No such achievement").SendEvent("WIN");
        Assert.True(m_first.validated);
        SteamManager.Initialized = true;
        Assert.False(OnSteam(m_first.plateformID));
        Assert.Empty(Host.Errors);

        // With the flag cleared and Initialized now true, the same fallback award reaches Steam.
        m_first.validated = false;
        Awarder("No such achievement").SendEvent("WIN");
        Assert.True(OnSteam(m_first.plateformID));
        // An entry made here, rather than taken from the database, makes AlreadyAwarded throw.
        var unknown = new AchievementsDatabase.Achievement { plateformID = "" };
        Assert.Throws<System.InvalidOperationException>(() => AchievementsPlatform.instance.AlreadyAwarded(unknown));
    }
}
