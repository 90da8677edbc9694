using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{
    ///<summary>
    /// non graphic for object that needs layout but not rendering 
    ///</summary>
    public class NonDrawingGraphic : Graphic
    {
        public override void SetMaterialDirty() { return; }
        public override void SetVerticesDirty() { return; }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
