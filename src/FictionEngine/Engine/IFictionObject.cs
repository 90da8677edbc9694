namespace FictionEngine.Engine
{
    /// <summary>
    /// An object of a story file: its children, tags, counters, effects and selection rules.
    /// </summary>
    public interface IFictionObject
    {
        int[] children { get; set; }

        Tag[] hashedTags { get; set; }

        Counter[] counters { get; set; }

        Effects.Effect[] effects { get; set; }

        bool isPlayerInput { get; set; }

        byte priority { get; set; }

        PlayersMask mask { get; set; }

        bool used { get; }

        void Initialize(IStory story, int language);

        void Select();

        bool IsTaged(int tag);

        bool HasPriorityOver(IFictionObject other);

        object GetPersistentData();

        void SetPersistentData(object data);
    }
}
