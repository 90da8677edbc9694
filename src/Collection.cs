/*
 * Generic component holding a serialized array of CollectionItem components. The
 * FormerlySerializedAs attributes let data stored under the listed field names load into items.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class Collection<Type> : MonoBehaviour where Type : CollectionItem
{
    [FormerlySerializedAs("requiredConditions")]
    [FormerlySerializedAs("reactions")]
    [FormerlySerializedAs("events")]
    public Type[] items = new Type[0];
}

public abstract class CollectionItem : MonoBehaviour
{
    public virtual void Init(){}

    public override string ToString()
    {
        return "";
    }

}
