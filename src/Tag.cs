using ProtoBuf;
using System;
using UnityEngine;

[Serializable]
[ProtoContract]
public sealed class Tag
{
    public Tag()
    {
        hash = 0;
        inverse = false;
    }


    /// <summary>
    /// Gets or sets the tag hash code. Use the utility Hash class to computer a tag string into an integer.
    /// </summary>
    [ProtoMember(1)]
    public int hash { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this tag is inverted (true: showed at first). Usefull if you do not know the hash code for the tag name.
    /// </summary>
    [ProtoMember(2)]
    public bool inverse { get; set; }
}
