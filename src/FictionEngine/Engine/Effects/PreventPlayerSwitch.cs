using ProtoBuf;
using System;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The PreventPlayerSwitch effect allows you to prevent the next player switch.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PreventPlayerSwitch : Effect
    {
        protected override void Behavior()
        {
            base.Behavior();
            story.switchPlayerNextTurn = false;
        }
    }
}
