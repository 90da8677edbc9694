/*
 * A concrete, serializable fiction object that adds nothing to FictionObject.
 */
using ProtoBuf;
using System;

namespace FictionEngine.Engine
{
    [Serializable]
    [ProtoContract]
    public class Node : FictionObject
    {
    }
}
