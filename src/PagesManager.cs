/*
 * Horizontal pager over the children of pagesContainer. Awake wraps each child as a Page and makes
 * only page 0 interactable, while Update eases the container toward x = -currentPage * PagesSpace.
 * Swipes, buttons and calls to NextPage or PreviousPage first pass validity checks that refuse the
 * ends and inactive neighbours. ChangePage then moves interactability, sends ArrowSound and
 * recomputes the target and button states.
 */
using UnityEngine;
using UnityEngine.UI;

public class PagesManager : MonoBehaviour 
{
    public Transform pagesContainer;
    public Button previousButton;
    public Button nextButton;

    /// <summary>
    /// Indexed in the same order as the container's children.
    /// </summary>
    private Page[] pages;
    private Vector3 m_targetPagePos;

    public float scrollSpeed = 4f;
    [Header("readOnly")]
    public int currentPage;
    public int PagesSpace = 1000;
    public PlayMakerFSM playMakerFSM;
    const string fsmEvent = "ArrowSound";

    private void Awake()
    {
        int nbOfPages = pagesContainer.childCount;
        pages = new Page[nbOfPages];
        for (int i = 0; i < nbOfPages; i++)
        {
            pages[i] = new Page(pagesContainer.GetChild(i));
            pages[i].SetInteractable(i == 0);
        }
        UpdatePage();
    }

    private void Update()
    {
        // Eases rather than moves linearly: at 60 fps with scrollSpeed 4, each frame closes about
        // 6.7% of the remaining distance.
        pagesContainer.localPosition = Vector3.Lerp(pagesContainer.localPosition, m_targetPagePos, Time.deltaTime * scrollSpeed);
    }

    public void OnEndDrag(UnityEngine.EventSystems.BaseEventData data)
    {
        UnityEngine.EventSystems.PointerEventData pointerData = data as UnityEngine.EventSystems.PointerEventData;

        Vector2 start = pointerData.pressPosition;
        Vector2 end = pointerData.position;
        Vector2 dir = end - start;

        // A swipe needs more than 200 pixels of horizontal travel; pressing at x 800 and releasing
        // at 500 gives -300, which moves to the next page.
        if (dir.x < -200)
        {
            NextPage();
        }
        else if (dir.x > 200)
        {
            PreviousPage();
        }
    }

    public void NextPage()
    {
        if (isNextPageValid())
            ChangePage(1);
    }

    public void PreviousPage()
    {
        if (isPreviousPageValid())
            ChangePage(-1);
    }

    private void ChangePage(int inc)
    {
        // The old page loses interactability before the index changes, so exactly one page stays
        // interactable.
        pages[currentPage].SetInteractable(false);
        currentPage += inc;
        pages[currentPage].SetInteractable(true);
        if (playMakerFSM!= null)
            playMakerFSM.SendEvent(fsmEvent);
        UpdatePage();
    }

    private void UpdatePage()
    {
        // Only x changes, and y and z are kept; page 2 with spacing 1000 targets x -2000.
        m_targetPagePos = new Vector3(currentPage * -PagesSpace, pagesContainer.localPosition.y, pagesContainer.localPosition.z);
        if (previousButton != null)
        {
            previousButton.interactable = isPreviousPageValid();
        }
        if (nextButton != null)
        {
            nextButton.interactable = isNextPageValid();
        }
    }

    public void SelectClickable()
    {
        pages[currentPage].SelectFirstClickable();
    }

    private bool isNextPageValid()
    {
        // Only the immediate neighbour is checked, so an inactive page blocks every page beyond
        // it.
        if (currentPage >= pages.Length - 1)
            return false;
        if (!pages[currentPage + 1].isActive)
            return false;

        return true;
    }

    private bool isPreviousPageValid()
    {
        if (currentPage <= 0)
            return false;
        if (!pages[currentPage - 1].isActive)
            return false;

        return true;
    }

    /// <summary>
    /// Wraps one page transform and its optional CanvasGroup; without a group, SetInteractable does
    /// nothing.
    /// </summary>
    private class Page
    {
        readonly Transform m_transform;
        readonly CanvasGroup m_group;

        public Page(Transform t)
        {
            m_transform = t;
            m_group = t.GetComponent<CanvasGroup>();
        }

        public void SetInteractable(bool interactable)
        {
            if (m_group != null)
            {
                m_group.interactable = interactable;
            }
        }

        public bool isActive
        {
            // Uses activeSelf, so a page counts as active even when a parent is inactive.
            get { return m_transform.gameObject.activeSelf; }
        }

        public void SelectFirstClickable()
        {
            // If the helper finds nothing and an EventSystem exists, the first child Selectable
            // that is active in the hierarchy, interactable and navigable is selected.
            Selectable selectable = Helper.UI.ClickableText.SelectFirstAvailable(m_transform.gameObject);
            if (selectable == null && UnityEngine.EventSystems.EventSystem.current != null)
            {
                Selectable[] selectables = m_transform.GetComponentsInChildren<Selectable>();
                for (int i = 0; i < selectables.Length; i++)
                {
                    if (selectables[i].gameObject.activeInHierarchy && selectables[i].IsInteractable() && selectables[i].navigation.mode != Navigation.Mode.None)
                    {
                        selectable = selectables[i];
                        break;
                    }
                }

                if (selectable != null)
                {
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(selectable.gameObject);
                }
            }
        }
    }
}
