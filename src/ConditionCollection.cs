/*
 * Groups conditions that must all pass before a linked ReactionCollection runs, with an option to
 * invert the result, and counts how many times it has reacted. It also keeps a localized action
 * name current through the Language change event, and holds display and movement options for the
 * action.
 */
using UnityEngine;
using UnityEngine.Events;
using FictionEngine;

public class ConditionCollection : Collection<Condition>
{
    [Incrementer]
    public uint actionNameIndex;
    public string actionName;

    public ReactionCollection reactionCollection;

    public bool inverse = false;

    private int m_execution;

    public int execution
    {
        get { return m_execution; }
    }

    public Sprite optionalImage;
    public AudioClip optionalClip;
    public Color visualColor = Color.white;

    public bool forceMove = false;
    public UnityEvent onBeginMove;

    public bool isPickUp;

    void Awake()
    {
        Language.OnChange += OnLanguageChange;
        OnLanguageChange(Language.index);

        // Computed once here, so adding or removing the pick-up reaction later does not update it.
        isPickUp = reactionCollection != null && reactionCollection.GetComponent<InteractorPickUpReaction>() != null;
    }

    void OnDestroy()
    {
        Language.OnChange -= OnLanguageChange;
    }

    public void Init()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Init();
        }
    }

    public bool CheckAndReact(Interactor interactor)
    {
        bool test = Check(interactor);
        if (test) React(interactor);
        return test;
    }

    public bool Check(Interactor interactor)
    {
        for (int i = 0; i < items.Length; i++)
        {
            // The first failing item decides the result: false normally, true when inverse is set.
            // An empty collection yields true, or false if inverted.
            if (items[i].Check(interactor) == false) return inverse ? true : false;
        }
        return inverse ? false : true;
    }

    public void React(Interactor interactor)
    {
        // Counted even when no reactionCollection is set; ExecutionNumberCondition compares
        // against this count.
        m_execution++;
        if (reactionCollection) reactionCollection.React(interactor);
    }

    void OnLanguageChange(int languageIndex)
    {
        actionName = Language.GetTextAtIndex(actionNameIndex);
    }

    public void OnBeginMove()
    {
        onBeginMove.Invoke();
    }
}
