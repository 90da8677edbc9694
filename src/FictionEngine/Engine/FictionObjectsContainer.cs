using ProtoBuf;

namespace FictionEngine.Engine
{
    /// <summary>
    /// Container containing all fiction objects of a fiction object type (decisions, dialog lines...)
    /// </summary>
    [ProtoContract]
    public sealed class FictionObjectsContainer
    {
        public FictionObjectsContainer()
        {
            objs = new FictionObject[0];
        }

        public FictionObjectsContainer(FictionObject[] objs)
        {
            this.objs = objs;
        }


        [ProtoMember(1)]
        public FictionObject[] objs { get; set; }
    }
}
