/*
 * Runs one story instance: it reads the player count and a list of fiction objects from Resources,
 * then each MoveNext call picks the next candidates. These come from the Start-tagged objects or
 * from the children of the last selected object, and are filtered by tags, counters, used state
 * and player masks, sorted by priority, trimmed and optionally shuffled. Select records the chosen
 * object, plays its effects and moves the turn on. A file load may be deferred to the next
 * MoveNext, and each file's object state is saved in temporary storage under this instance's GUID,
 * so returning to a file restores it.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;

using UnityEngine;

using FictionEngine.Engine.Effects;

namespace FictionEngine.Engine
{
    public class Story : IStory
    {
        /// <summary>
        /// Set at every MoveNext; the text resolvers and CodedWords read counters and the language
        /// through it, so text substitution needs a MoveNext to have run first.
        /// </summary>
        public static Story current;

        public Story(string file, int lang, int maxPunchlines)
        {
            Initialize(file, lang);

            m_randomize = true;
            this.maxPunchlines = maxPunchlines;
        }

        public Story(string file, int lang, int maxPunchlines, bool randomizeAnswers)
        {
            Initialize(file, lang);

            m_randomize = randomizeAnswers;
            this.maxPunchlines = maxPunchlines;
        }

        /// <summary>
        /// Order matters here: the GUID and serialization mode must exist before LoadInfo and
        /// LoadFile read them. loadFilesAsync is still false when LoadFile runs, so the first file
        /// always loads synchronously, and async loading is switched on only afterwards.
        /// </summary>
        private void Initialize(string file, int lang)
        {
            m_guid = System.Guid.NewGuid().ToString();
            // The mode string picks the deserializer in both LoadInfo and LoadFile(byte[]); only
            // "NETBinary" and "Protobuf" are handled.
            m_serializationMode = EngineSettings.instance.fields["Serialization Mode"] as string;

            LoadInfo(file);
            LoadFile(file, lang);

            loadFilesAsync = true;
            switchPlayerNextTurn = true;

            m_current = null;
            m_playerID = 0;
            m_tags = new Tags();
            m_counters = new Counters();
            m_queue = new EffectsQueue();
            m_currentLang = lang;
        }

        public System.Action<IStory, IFictionObject, IFictionObject[]> DebugCallback { get; set; }
        public int maxPunchlines { get; set; }
        public bool loadFilesAsync { get; set; }
        public bool switchPlayerNextTurn { get; set; }

        public IFictionObject[] fictionObjects
        {
            get { return m_fictionObjects; }
        }

        public int players
        {
            get { return m_playersNumber; }
        }

        public Tags tags
        {
            get { return m_tags; }
        }

        public Counters counters
        {
            get { return m_counters; }
        }

        public byte currentPlayer
        {
            get { return m_playerID; }
        }

        public int currentLang
        {
            get { return m_currentLang;  }
        }

        public bool justLoadedNewFile
        {
            get { return m_justLoadedNewFile; }
        }

        /// <summary>
        /// Returns the text after the last '/', so "Chapters/Intro" gives "Intro"; a path without
        /// '/' is returned whole.
        /// </summary>
        private string GetFileName(string file)
        {
            string[] filePath = file.Split('/');
            return filePath[filePath.Length - 1];
        }

        /// <summary>
        /// Reads only the player count, from an asset named after the last path part, e.g.
        /// "Chapters/Intro" loads "Fiction Engine/Files/Chapters/Intro/Intro_infos"; throws when
        /// that asset is absent.
        /// </summary>
        protected void LoadInfo(string file)
        {
            string fileName = GetFileName(file);
            TextAsset data = Resources.Load("Fiction Engine/Files/" + file + "/" + fileName + "_infos") as TextAsset;

            if (data == null)
                throw new System.Exception(string.Format("File is missing : {0}{1}{2}{3}", "Fiction Engine/Files/", file, "/", fileName + "_infos.bytes"));

            Infos infos = null;

            switch (m_serializationMode)
            {
                case "NETBinary":
                    Helper.Utilities.DataManager.LoadBinaryData<Infos>(data.bytes, out infos);
                    break;

                case "Protobuf":
                    // LoadInfo runs before any content load in Initialize, so this call also
                    // precedes the protobuf reads in LoadFile(byte[]), which do not call Init
                    // themselves.
                    ProtobufManager.Init();
                    using (var m = new MemoryStream(data.bytes, false))
                    {
                        infos = ProtoBuf.Serializer.Deserialize<Infos>(m);
                    }
                    break;
            }

            m_playersNumber = infos.players;
        }

        /// <summary>
        /// Load the file infos and content to build the story.
        /// </summary>
        /// <param name="file">
        /// File name without extension (eg. Assets/Fiction Engine/Files/<b>File</b>).
        /// </param>
        /// <param name="lang">
        /// The story language to load.
        /// </param>
        public void LoadFile(string file, int lang)
        {
            // With loadFilesAsync the load is only recorded in m_param and done by the next
            // MoveNext; otherwise it happens at once. m_working is raised first in both cases, so
            // MoveNext waits until OnFileLoaded clears it.
            m_working = true;

            FileParameter param = new FileParameter(file, lang);

            if (loadFilesAsync)
            {
                m_param = param;
            }
            else
            {
                LoadFile(param);
            }
        }

        /// <summary>
        /// Load the file infos and content to build the story.
        /// </summary>
        /// <param name="param">
        /// The file path and the story language to load.
        /// </param>
        private void LoadFile(FileParameter param)
        {
            // The outgoing file's object state is saved before the new objects replace it. The
            // content asset carries the language number, e.g. "Intro_2" for language 2.
            SaveFictionData();

            string fileName = GetFileName(param.path);
            TextAsset data = Resources.Load("Fiction Engine/Files/" + param.path + "/" + fileName + "_" + param.lang) as TextAsset;

            if (data == null)
                throw new System.Exception(string.Format("File is missing : {0}{1}{2}{3}", "Fiction Engine/Files/", param.path, "/", fileName + ".bytes"));

            ObjectsContainer container = LoadFile(data.bytes);
            OnFileLoaded(param, container);
        }

        /// <summary>
        /// The protobuf path wraps the objs array of a FictionObjectsContainer in an
        /// ObjectsContainer; for any other mode the result is null.
        /// </summary>
        private ObjectsContainer LoadFile(byte[] bytes)
        {
            ObjectsContainer container = null;

            switch (m_serializationMode)
            {
                case "NETBinary":
                    Helper.Utilities.DataManager.LoadBinaryData<ObjectsContainer>(bytes, out container);
                    break;

                case "Protobuf":
                    using (var m = new MemoryStream(bytes, false))
                    {
                        FictionObjectsContainer foc = ProtoBuf.Serializer.Deserialize<FictionObjectsContainer>(m);
                        container = new ObjectsContainer(foc.objs);
                    }
                    break;
            }

            return container;
        }

        /// <summary>
        /// Shared end of the synchronous and background load paths. Every object is bound to this
        /// story and language, and any object that is not a Node is cast to CustomPunchline to
        /// check for missing text. The file key replaces '/' with '-', e.g. "Chapters/Intro"
        /// becomes "Chapters-Intro", and is set before LoadFictionData so saved state for this file
        /// is found.
        /// </summary>
        private void OnFileLoaded(FileParameter param, ObjectsContainer objs)
        {
            m_fictionObjects = (IFictionObject[])objs.objects;

            foreach (IFictionObject fictionObject in m_fictionObjects)
            {
                fictionObject.Initialize(this, param.lang);

                if (fictionObject.GetType() != typeof(Node))
                    (fictionObject as CustomPunchline).CheckMissingText();
            }

            // Clearing the current object makes the next MoveNext start again from the
            // Start-tagged objects.
            m_current = null;
            m_justLoadedNewFile = true;
            m_currentFile = param.path.Replace('/', '-');
            LoadFictionData();

            m_param = null;
            // Cleared last, so a waiting MoveNext sees the new objects and key only once they are
            // all in place.
            m_working = false;
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread started by MoveNext; the argument list holds the
        /// FileParameter at index 0 and the already loaded asset bytes at index 1.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            SaveFictionData();

            List<object> args = e.Argument as List<object>;

            FileParameter param = args[0] as FileParameter;
            byte[] bytes = args[1] as byte[];

            ObjectsContainer container = LoadFile(bytes);
            OnFileLoaded(param, container);
        }

        private void SaveFictionData()
        {
            if(string.IsNullOrEmpty(m_currentFile))
                return;

            var filePath = string.Format("{0}/{1}.bytes", m_guid, m_currentFile);
            var container = new ObjectsContainer();
            container.objects = new object[m_fictionObjects.Length];

            for (int i = 0; i < m_fictionObjects.Length; i++)
                container.objects[i] = m_fictionObjects[i].GetPersistentData();

            Helper.Utilities.TemporaryStorage.instance.Write(filePath, Helper.Utilities.DataManager.ToBinaryData<ObjectsContainer>(container));
        }

        /// <summary>
        /// Restores what SaveFictionData wrote for the same GUID and file key, and does nothing on
        /// a first visit. Entries are matched by index, so the saved array must come from the same
        /// file content.
        /// </summary>
        private void LoadFictionData()
        {
            if (string.IsNullOrEmpty(m_currentFile))
                return;

            var filePath = string.Format("{0}/{1}.bytes", m_guid, m_currentFile);

            if (!Helper.Utilities.TemporaryStorage.instance.Exists(filePath))
                return;

            ObjectsContainer container;
            Helper.Utilities.DataManager.LoadBinaryData<ObjectsContainer>(Helper.Utilities.TemporaryStorage.instance.Read(filePath), out container);

            for (int i = 0; i < m_fictionObjects.Length; i++)
                m_fictionObjects[i].SetPersistentData(container.objects[i]);
        }

        /// <summary>
        /// Selecting the current object again does nothing, so effects play and turns change once
        /// per selection. The effects queue advances only on player input, before the object's own
        /// effects play.
        /// </summary>
        public void Select(IFictionObject obj)
        {
            if (obj == m_current)
                return;

            obj.Select();
            m_current = obj;

            if (m_current != null && m_current.isPlayerInput)
                m_queue.Update();

            if (obj.effects != null)
            {
                for (int i = 0; i < obj.effects.Length; i++)
                    obj.effects[i].Play();
            }

            SwitchPlayers();
        }

        /// <summary>
        /// A false switchPlayerNextTurn skips exactly one turn change, since it is set back to true
        /// after every Select.
        /// </summary>
        private void SwitchPlayers()
        {
            if (m_current != null && m_current.isPlayerInput && m_playersNumber > 1 && switchPlayerNextTurn)
                NextPlayer();

            switchPlayerNextTurn = true;
        }

        /// <summary>
        /// Wraps around: with 3 players, player 2 is followed by player 0.
        /// </summary>
        private void NextPlayer()
        {
            m_playerID++;

            if (m_playerID >= m_playersNumber)
                m_playerID = 0;
        }

        /// <summary>
        /// Coroutine that fills output.result with the next choices. A pending load is finished
        /// first: the asset is fetched with Resources.LoadAsync and parsed on a background worker,
        /// and the loop on m_working yields frames until OnFileLoaded ends; an error on the worker is
        /// thrown here, as the synchronous load throws its own.
        /// </summary>
        public IEnumerator MoveNext(MoveNextResult output)
        {
            System.Exception error = null;

            if (m_param != null)
            {
                string fileName = GetFileName(m_param.path);
                ResourceRequest request = Resources.LoadAsync(string.Format("Fiction Engine/Files/{0}/{1}_{2}", m_param.path, fileName, m_param.lang));

                while (!request.isDone)
                    yield return null;

                TextAsset data = request.asset as TextAsset;

                if (data == null)
                    throw new System.Exception(string.Format("File is missing : {0}{1}{2}{3}", "Fiction Engine/Files/", m_param.path, "/", fileName + ".bytes"));

                List<object> args = new List<object>();
                args.Add(m_param);
                args.Add(data.bytes);

                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += worker_DoWork;
                worker.RunWorkerCompleted += (sender, e) => error = e.Error;
                worker.RunWorkerAsync(args);
            }

            while (m_working && error == null)
                yield return null;

            if (error != null)
                throw error;

            current = this;
            m_justLoadedNewFile = false;

            List<IFictionObject> next;

            // With no current object the story starts from objects tagged "Start"; otherwise the
            // children are indices into m_fictionObjects.
            if (m_current == null)
            {
                next = GetObjectsWithTag(m_startHash).ToList();
            }
            else
            {
                next = new List<IFictionObject>();

                if (m_current.children != null)
                {
                    for (int i = 0; i < m_current.children.Length; i++)
                        next.Add(m_fictionObjects[m_current.children[i]]);
                }
            }

            // Goes backwards so RemoveAt doesn't skip the entry after a removed one; used or
            // invalid objects drop out.
            for (int i = next.Count - 1; i >= 0; i--)
            {
                if (next[i].used || !IsValid(next[i]))
                    next.RemoveAt(i);
            }

            // Trimming follows sorting and shuffling follows trimming, so priority decides which
            // objects survive and the shuffle only reorders the survivors. With maxPunchlines 3
            // and five candidates, the three highest-priority ones remain, in random order when
            // randomizing is on.
            ManageMasks(next);
            SortByPriority(ref next);

            if (next.Count > maxPunchlines)
                next.RemoveRange(maxPunchlines, next.Count - maxPunchlines);

            if (m_randomize)
                Randomize(ref next);

            output.result = next.ToArray();
        }

        /// <summary>
        /// Scans every object and keeps those carrying the tag that also pass IsValid.
        /// </summary>
        private IFictionObject[] GetObjectsWithTag(int tag)
        {
            List<IFictionObject> objects = new List<IFictionObject>();

            for (int i = 0; i < m_fictionObjects.Length; i++)
            {
                if (m_fictionObjects[i].IsTaged(tag) && IsValid(m_fictionObjects[i]))
                    objects.Add(m_fictionObjects[i]);
            }

            return objects.ToArray();
        }

        /// <summary>
        /// Both checks use the current player, so a change of player can change the result.
        /// </summary>
        private bool IsValid(IFictionObject obj)
        {
            return TagsAreOk(obj) && CountersAreOk(obj);
        }

        private bool TagsAreOk(IFictionObject obj)
        {
            return m_tags.ContainsAllTags(obj.hashedTags, m_playerID);
        }

        /// <summary>
        /// An object without counter conditions passes. Each condition needs its counter to exist
        /// and CompareTo to accept the value; a missing counter rejects the object.
        /// </summary>
        private bool CountersAreOk(IFictionObject obj)
        {
            if (obj.counters == null)
                return true;

            for (int i = 0; i < obj.counters.Length; i++)
            {
                int value;

                if (!m_counters.GetCountervalue(obj.counters[i].hash, out value))
                    return false;

                if (!obj.counters[i].CompareTo(value))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// If every candidate is a player input masked away from the current player, the turn
        /// passes on and the check repeats: with 2 players, player 0 current and all answers meant
        /// for player 1, player 1 becomes current and keeps them. When no player has any, the turn
        /// comes back to the same player after a full round. Otherwise player inputs not meant
        /// for the current player are removed. Objects that are not player input are always kept,
        /// and an empty list leaves the player unchanged.
        /// </summary>
        private void ManageMasks(List<IFictionObject> objs, int passes = 0)
        {
            bool noneForPlayer = true;

            for (int i = 0; i < objs.Count; i++)
            {
                if (!objs[i].isPlayerInput || objs[i].mask.AffectPlayer(m_playerID))
                    noneForPlayer = false;

                if (!noneForPlayer)
                    break;
            }

            if (noneForPlayer && objs.Count > 0 && passes < m_playersNumber)
            {
                NextPlayer();
                ManageMasks(objs, passes + 1);
            }
            else
            {
                for (int i = objs.Count - 1; i >= 0; i--)
                {
                    if (objs[i].isPlayerInput && !objs[i].mask.AffectPlayer(m_playerID))
                        objs.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Fisher–Yates shuffle drawn from the story's own Random.State, carried on from one shuffle
        /// to the next. The global Random.state is saved and put back afterwards, so the numbers
        /// drawn here are not taken from other users of UnityEngine.Random.
        /// </summary>
        private void Randomize(ref List<IFictionObject> objs)
        {
            if (objs.Count < 2)
                return;

            Random.State state = Random.state;
            if (m_randomState.HasValue)
                Random.state = m_randomState.Value;

            for (int i = objs.Count - 1; i >= 0; i--)
            {
                // Integer Random.Range excludes its maximum, so j lies between 0 and i.
                int j = Random.Range(0, i + 1);
                IFictionObject temp = objs[i];
                objs[i] = objs[j];
                objs[j] = temp;
            }

            m_randomState = Random.state;
            Random.state = state;
        }

        /// <summary>
        /// Quadratic in-place sort: for each position i, any later object that HasPriorityOver the
        /// one now at i is swapped in. If A beats B and C, and C beats B, then [B, A, C] becomes
        /// [A, B, C] and then [A, C, B].
        /// </summary>
        private void SortByPriority(ref List<IFictionObject> objs)
        {
            if (objs.Count < 2)
                return;

            for (int i = 0; i < objs.Count; i++)
            {
                for (int j = i; j < objs.Count; j++)
                {
                    if (objs[j].HasPriorityOver(objs[i]))
                    {
                        IFictionObject temp = objs[i];
                        objs[i] = objs[j];
                        objs[j] = temp;
                    }
                }
            }
        }

        public void AddTags(int[] tags, PlayersMask mask)
        {
            m_tags.AddTags(tags, mask);
        }

        public void RemoveTags(int[] tags, PlayersMask mask)
        {
            m_tags.RemoveTags(tags, mask);
        }

        public void BanishTags(int[] tags, PlayersMask mask)
        {
            m_tags.BanTags(tags, mask);
        }

        public void AddCounter(int hash, int value, bool valueIsCounter, char behavior = 'n', int min = 0, int max = 0)
        {
            m_counters.AddCounter(hash, value, valueIsCounter, behavior, min, max);
        }

        public void UpdateCounter(int hash, int value, bool valueIsCounter, char operatorToUse)
        {
            m_counters.UpdateCounter(hash, value, valueIsCounter, operatorToUse);
        }

        /// <summary>
        /// Returns whatever GetCountervalue writes to value, even when it reports the counter
        /// missing, so an absent counter can't be told apart here.
        /// </summary>
        public int GetCounterValue(int hash)
        {
            int value;
            m_counters.GetCountervalue(hash, out value);
            return value;
        }

        public void RemoveCounter(int hash)
        {
            m_counters.RemoveCounter(hash);
        }

        public void AddEffectToQueue(Effect effect)
        {
            m_queue.AddEffect(effect);
        }

        /// <summary>
        /// Compares references over all loaded objects; -1 when obj is not among them.
        /// </summary>
        private int IndexOf(IFictionObject obj)
        {
            for (int i = 0; i < m_fictionObjects.Length; i++)
            {
                if (obj == m_fictionObjects[i])
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// The last selected object; null means the next MoveNext starts from the Start tag.
        /// </summary>
        private IFictionObject m_current;
        private string m_currentFile;

        private bool m_randomize;

        private IFictionObject[] m_fictionObjects;
        private short m_playersNumber;
        /// <summary>
        /// Index of the player whose turn it is, from 0 to m_playersNumber - 1; Tags uses it as the
        /// bit position.
        /// </summary>
        private byte m_playerID;

        private Tags m_tags;
        private Counters m_counters;
        private EffectsQueue m_queue;

        private int m_currentLang;

        private bool m_justLoadedNewFile;

        /// <summary>
        /// Hashed with the same function as the tag hashes, so it matches objects tagged "Start".
        /// </summary>
        private readonly int m_startHash = UnityEngine.Animator.StringToHash("Start");

        private string m_serializationMode;
        private string m_fileExtension;

        /// <summary>
        /// True from the start of a load until OnFileLoaded finishes; MoveNext yields while it is
        /// set.
        /// </summary>
        private bool m_working;
        private Random.State? m_randomState;

        private class FileParameter
        {
            public FileParameter(string path, int lang)
            {
                this.path = path;
                this.lang = lang;
            }

            public string path { get; set; }
            public int lang { get; set; }
        }

        /// <summary>
        /// Non-null while a load waits for the next MoveNext.
        /// </summary>
        private FileParameter m_param;
        /// <summary>
        /// New for each instance, so this story's saved file states in temporary storage are kept
        /// apart from other instances'.
        /// </summary>
        private string m_guid;
    }
}
