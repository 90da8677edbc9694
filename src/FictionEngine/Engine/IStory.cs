using FictionEngine.Engine.Effects;

namespace FictionEngine.Engine
{
    /// <summary>
    /// What a story offers to the objects and effects it holds.
    /// </summary>
    public interface IStory
    {
        int maxPunchlines { get; set; }

        bool switchPlayerNextTurn { get; set; }

        int currentLang { get; }

        void LoadFile(string file, int lang);

        void AddTags(int[] tags, PlayersMask mask);

        void RemoveTags(int[] tags, PlayersMask mask);

        void BanishTags(int[] tags, PlayersMask mask);

        void AddCounter(int hash, int value, bool valueIsCounter, char behavior = 'n', int min = 0, int max = 0);

        void UpdateCounter(int hash, int value, bool valueIsCounter, char operatorToUse);

        void RemoveCounter(int hash);

        void AddEffectToQueue(Effect effect);
    }
}
