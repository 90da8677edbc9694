using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace  Helper.UI
{


    ///<summary>
    /// Select the first element on the enable 
    ///</summary>
    public class SelectFirstAvailableElementOnEnable : MonoBehaviour
    {
    }
}
