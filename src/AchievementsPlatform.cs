/*
 * Defines the interface for an achievement backend: initialize, deinitialize, check whether an
 * achievement exists or was awarded, and award or reset it. The static instance property creates a
 * SteamAchievements object on first access and caches it, so every later caller shares that
 * object. The nested Dummy class does nothing for each operation.
 */
using UnityEngine;

public abstract class AchievementsPlatform
{
    private static AchievementsPlatform s_instance;

    public static AchievementsPlatform instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new SteamAchievements();
            }
            return s_instance;
        }
    }

    public abstract void Initialize();
    public abstract void Deinitialize();

    public abstract bool Exists(AchievementsDatabase.Achievement achievement);
    public abstract bool AlreadyAwarded(AchievementsDatabase.Achievement achievement);

    public abstract void Award(AchievementsDatabase.Achievement achievement);
    public abstract void Reset(AchievementsDatabase.Achievement achievement);

    private class Dummy : AchievementsPlatform
    {
        #region AchievementsPlatform implementation

        public override void Initialize()
        {
        }

        public override void Deinitialize()
        {
        }

        public override bool Exists(AchievementsDatabase.Achievement achievement)
        {
            // Dummy answers false to both queries, so every achievement looks unknown and
            // unawarded.
            return false;
        }

        public override bool AlreadyAwarded(AchievementsDatabase.Achievement achievement)
        {
            return false;
        }

        public override void Award(AchievementsDatabase.Achievement achievement)
        {
        }

        public override void Reset(AchievementsDatabase.Achievement achievement)
        {
        }

        #endregion
    }
}
