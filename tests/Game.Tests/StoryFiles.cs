// Writes story files as the story engine reads them: protobuf Infos and objects under Fiction Engine/Files.
using System.IO;
using System.Linq;
using FictionEngine.Engine;
using FictionEngine.Engine.Effects;
using UnityEngine;

static class StoryFiles
{
    public static int Hash(string name) { return Animator.StringToHash(name); }

    public static void Write(string folder, string path, short players, params FictionObject[] objects)
    {
        ProtobufManager.Init();
        string name = Path.GetFileName(path);
        string dir = Path.Combine(folder, "Fiction Engine/Files", path);
        Directory.CreateDirectory(dir);
        using (var f = File.Create(Path.Combine(dir, name + "_infos.bytes")))
            ProtoBuf.Serializer.Serialize(f, new Infos { players = players });
        using (var f = File.Create(Path.Combine(dir, name + "_0.bytes")))
            ProtoBuf.Serializer.Serialize(f, new FictionObjectsContainer(objects));
    }

    public static CustomPunchline Line(string text, bool playerInput = false, int[] children = null, string[] tags = null, params Effect[] effects)
    {
        var line = new CustomPunchline { speaker = "1", isPlayerInput = playerInput, children = children, effects = effects };
        line.Set("m_text", text);
        if (tags != null)
        {
            line.hashedTags = new Tag[tags.Length];
            for (int i = 0; i < tags.Length; i++)
                line.hashedTags[i] = new Tag { hash = Hash(tags[i].TrimStart('!')), inverse = tags[i].StartsWith("!") };
        }
        return line;
    }
}

// Follows a story manager as the game's listeners do: the story, what it offers, its end and its kill.
class StoryRun
{
    public readonly StoryManager manager;
    public Story story;
    public IFictionObject[] offered;
    public bool playerTurn, ended, killed;

    public StoryRun(StoryManager manager)
    {
        this.manager = manager;
        manager.onNewStory += s => story = s;
        manager.onMoveNext += (objs, turn) => { offered = objs; playerTurn = turn; };
        manager.onEndStory += () => ended = true;
        manager.onKillStory += () => killed = true;
    }

    public string[] Offered() { return offered.Select(o => o.ToString()).OrderBy(s => s).ToArray(); }

    // Selects the offered object with this text and runs until the next choices or the end.
    public void Choose(string text)
    {
        IFictionObject chosen = offered.Single(o => o.ToString() == text);
        offered = null;
        manager.Select(chosen);
        StandIn.Host.RunUntil(() => offered != null || ended, 5f);
    }
}
