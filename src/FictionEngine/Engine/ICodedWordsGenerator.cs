namespace FictionEngine.Engine
{
    /// <summary>
    /// Makes the coded form of a word; the type to use is named in the engine settings.
    /// </summary>
    public interface ICodedWordsGenerator
    {
        string Generate(string word);
    }
}
