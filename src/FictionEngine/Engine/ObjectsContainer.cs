using System;
using UnityEngine;

namespace FictionEngine.Engine
{
    /// <summary>
    /// Container containing all objects of a fiction object type (decisions, dialog lines...)
    /// </summary>
    [Serializable]
    public sealed class ObjectsContainer
    {
        public ObjectsContainer()
        {
            objects = new object[0];
        }

        public ObjectsContainer(object[] objects)
        {
            this.objects = objects;
        }


        public object[] objects { get; set; }
    }
}
