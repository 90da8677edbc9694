/*
 * Wraps an object array in a serializable class; the parameterless constructor starts values as an
 * empty array rather than null.
 */
using System;
using UnityEngine;

namespace Helper.Serialization
{
    [Serializable]
    public class ObjectsContainer
    {
        public object[] values { get; set; }

        public ObjectsContainer()
        {
            values = new object[0];
        }

        public ObjectsContainer(object[] values)
        {
            this.values = values;
        }
    }
}
