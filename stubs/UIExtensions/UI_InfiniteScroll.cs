// Stand-in for UnityEngine.UI.Extensions.UI_InfiniteScroll: the content's children are the items; one is selected, indexes wrap around.
namespace UnityEngine.UI.Extensions
{
    public class UI_InfiniteScroll : MonoBehaviour
    {
        int m_selected;

        Transform Content
        {
            get
            {
                var scrollRect = GetComponent<ScrollRect>();
                return scrollRect != null && scrollRect.content != null ? scrollRect.content : transform;
            }
        }

        public int SelectedIndex => Wrap(m_selected);

        // Takes the content's current children as the items, the first one selected.
        public void Init() { m_selected = 0; }

        public void MoveTo(int index) { m_selected = Wrap(index); }

        int Wrap(int index)
        {
            int count = Content.childCount;
            return count == 0 ? 0 : (index % count + count) % count;
        }
    }
}
