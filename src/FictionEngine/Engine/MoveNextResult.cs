using UnityEngine;

namespace FictionEngine.Engine
{
    /// <summary>
    /// Wraps an array of fiction objects as a settable result.
    /// </summary>
    public class MoveNextResult
    {
        public IFictionObject[] result { get; set; }
    }
}
