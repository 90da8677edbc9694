using System;
using UnityEngine;

namespace FictionEngine.Engine
{
    /// <summary>
    /// Adding this attribute allows you to display a nice <see cref="GameText"/> gameobject.
    /// </summary>
    /// <seealso cref="UnityEngine.PropertyAttribute" />
    [AttributeUsage(AttributeTargets.Field)]
    public class GameTextAttribute : PropertyAttribute
    {
        public GameTextAttribute()
        {
        }
    }
}
