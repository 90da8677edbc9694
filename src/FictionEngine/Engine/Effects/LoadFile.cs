using ProtoBuf;
using System;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The LoadFile effect allows you to quickly load another file.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class LoadFile : Effect
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadFile"/> class.
        /// </summary>
        public LoadFile()
        {
            file = string.Empty;
        }

        /// <summary>
        /// Gets or sets the file to be loaded.
        /// </summary>
        [ProtoMember(1)]
        public string file;

        protected override void Behavior()
        {
            base.Behavior();
            story.LoadFile(file, story.currentLang);
            UnityEngine.Resources.UnloadUnusedAssets();
            GC.Collect(100);
        }
    }
}
