/*
 * Implements the achievement backend over Steamworks' SteamUserStats, keyed by each achievement's
 * plateformID. Initialize returns at once unless SteamManager reports Steam initialized. Otherwise
 * it runs InternalValidate on each database achievement Steam reports as unlocked. Award sets the
 * achievement and stores stats; Reset only clears it.
 */
using System;
using Steamworks;

public class SteamAchievements : AchievementsPlatform
{
    #region AchievementsPlatform implementation

    public override void Initialize()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        foreach (var achievement in AchievementsDatabase.achievementsDatabase.allAchievements)
        {
            if (AlreadyAwarded(achievement))
            {
                achievement.InternalValidate();
            }
        }
    }

    public override void Deinitialize()
    {
    }

    public override bool Exists(AchievementsDatabase.Achievement achievement)
    {
        //http://partner.steamgames.com/documentation/achievements
        bool value;
        // Only the call's success flag is returned; the unlock state is discarded.
        return SteamUserStats.GetAchievement(achievement.plateformID, out value);
    }

    public override bool AlreadyAwarded(AchievementsDatabase.Achievement achievement)
    {
        //http://partner.steamgames.com/documentation/achievements
        bool value;
        // GetAchievement fails for an ID Steam doesn't know. That throws here, so Initialize stops
        // at the first unknown ID.
        if (!SteamUserStats.GetAchievement(achievement.plateformID, out value))
        {
            throw new InvalidOperationException( string.Format( "Invalid achievement ID : steam has no ID corresponding to '{0}'", achievement.plateformID ) );
        }
        return value;
    }

    public override void Award(AchievementsDatabase.Achievement achievement)
    {
        SteamUserStats.SetAchievement(achievement.plateformID);
        SteamUserStats.StoreStats();
    }

    public override void Reset(AchievementsDatabase.Achievement achievement)
    {
        SteamUserStats.ClearAchievement(achievement.plateformID);
    }

    #endregion
}
