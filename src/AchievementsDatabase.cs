/*
 * Holds the achievements list in a ScriptableObject asset that is loaded lazily from Resources and
 * cached in a static field. A failed load leaves the field null, so the next access tries again.
 */
using UnityEngine;

public class AchievementsDatabase : ScriptableObject
{
    private const string defaultPath = "Scriptables/AchievementsDatabase";
    private static AchievementsDatabase _achievementsDatabase;
    public static AchievementsDatabase achievementsDatabase
    {
        get
        {
            if (_achievementsDatabase == null)
            {
                _achievementsDatabase = Resources.Load<AchievementsDatabase>(defaultPath);
            }
            return _achievementsDatabase;
        }
    }
    
    public Achievement[] allAchievements;

    [System.Serializable]
    public class Achievement
    {
        public int nameID;
        public string name;
        public int descriptionID;
        public string description;
        public string plateformID;

        public bool validated;

		/// <summary>
		/// Marks the achievement done without notifying the platform.
		/// </summary>
		public void InternalValidate()
        {
            validated = true;
        }

        /// <summary>
        /// Awards at most once; the flag is set before the platform call.
        /// </summary>
        public void Validate()
        {
            if (validated)
                return;

            validated = true;
            AchievementsPlatform.instance.Award(this);
        }
    }
}
