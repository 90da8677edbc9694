/*
 * Turns a newline-separated list of names from the current language text into one row per name on
 * every door list. It then tracks which names the player has found by clicking texts and which are
 * crossed out. Clicks arrive through ClickableText callbacks, are matched case-insensitively
 * against sortedNames, and update the namesObjects array, whose indices line up with sortedNames
 * and with each infinite scroll's SelectedIndex. Validating reads the two scroll selections,
 * requires both names to be discovered and uncrossed, and compares them with the correct pair. A
 * language change rebuilds every row and scroll, so the discovered and crossed flags start over.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Helper.UI;
using UnityEngine.Events;
using UnityEngine.UI.Extensions;

public class LaboNamesManager : MonoBehaviour {

    /// <summary>
    /// Indices into sortedNames for the expected pair: left must match CorrectName1 and right
    /// CorrectName2, unless orderMatter is false, in which case the swap is also accepted.
    /// </summary>
    public int CorrectName1;
    public int CorrectName2;
    [Header("Setup")]
    public int namesIndex = 42;

    public bool orderMatter;
    /// <summary>
    /// Rebuilt from the language text on each language change; position i is the same name as
    /// namesObjects[i] and as scroll entry i.
    /// </summary>
    public string[] sortedNames;
    private string rawNames;


    [Header("Setup UI")]
    public GameObject namePrefab;

    public GameObject doorPrefab;
    /// <summary>
    /// Each transform gets one instantiated doorPrefab per name, so every name appears once in
    /// every list.
    /// </summary>
    public Transform[] doorLists;

    [Header("DoorSetup")]
    public UI_InfiniteScroll leftScrolls;
    public UI_InfiniteScroll rightScrolls;

    public UnityEvent OnSucess;
    public UnityEvent OnFail;
    public UnityEvent OnNameFound;


    [Header("Debug only")]
    public LaboNames[] namesObjects;
    /// <summary>
    /// Every ClickableText in the scene at Awake; texts created later are not hooked up.
    /// </summary>
    ClickableText[] allClickable;
    /// <summary>
    /// Counts names that went from undiscovered to discovered; compared with namesObjects.Length to
    /// decide whether all are found.
    /// </summary>
    int NumberOfNameDiscovered;
    /// <summary>
    /// Set once a scroll has been placed on a usable name, so OnlookDoor positions the scrolls only
    /// on the first visit that finds one.
    /// </summary>
    bool firstLookDoor;
    #region unity methods
    private void Awake()
    {
        allClickable = FindObjectsOfType<ClickableText>();
        for (int i = 0; i < allClickable.Length; i++)
        {
            allClickable[i].OnScuccessParam += DiscoverName;
        }
        // Subscribing and then calling the handler directly builds the names and door rows for the
        // current language right away instead of waiting for the first change.
        Language.OnChange += OnLanguagueChange;
        OnLanguagueChange(Language.index);
    }

    private void OnDestroy()
    {
        // Unsubscribes from the static event so it stops calling a destroyed manager.
        Language.OnChange -= OnLanguagueChange;
    }

    private void Update()
    {
    }
    #endregion

    public void ToggleCrossName(int i)
    {
        namesObjects[i].ToggleCross();
    }

    /// <summary>
    /// Looks a name up by its language text index, so the same call works in every language.
    /// </summary>
    public void DiscoverNameXML(int xmlindex)
    {
        string name = Language.GetTextAtIndex(xmlindex);
        DiscoverName(name);
    }

    public void DiscoverName(string _name)
    {

        //Get index if same name
        for (int i = 0; i < sortedNames.Length; i++)
        {
            // Case-insensitive, so a clicked "Alice" matches "alice" in the list; the break means
            // only the first match is discovered.
            if (sortedNames[i].ToLower() == _name.ToLower())
            {
                DiscoverName(i);
                break;
            }
        }

        // Runs even when no list entry matched; this comparison uses exact strings, unlike the
        // lower-cased match above.
        DisableClickableTexts(_name);        
    }

    public void DiscoverName(int i)
    {
        // SetDiscovered returns true only on a real change, so finding a name twice counts once,
        // while OnNameFound still fires on every call.
        if (namesObjects[i].SetDiscovered(true))
        {
            NumberOfNameDiscovered++;
        }
        OnNameFound.Invoke();
    }

    void DisableClickableTexts(string name)
    {
        for (int i = 0; i < allClickable.Length; i++)
        {
            if (allClickable[i].targetText == name)
            {
                // Every clickable text with exactly this target text gets the same success call,
                // so the name can't be collected again from another text.
                allClickable[i].OnSuccessMethod(false, true);
            }
        }
    }

    /// <summary>
    /// Fires exactly one of OnSucess or OnFail per call, based on the current scroll selections.
    /// </summary>
    public void Tryvalidate()
    {
        bool wasGood = CheckSuccess();
        if (wasGood)
        {
            OnSucess.Invoke();
        }
        else
        {
            OnFail.Invoke();
        }
    }

    /// <summary>
    /// Check if good name :
    /// names are discovered
    /// names are NOT stiked through
    /// names are in the right place
    /// </summary>
    public bool CheckSuccess()
    {
        // SelectedIndex is used directly as an index into sortedNames and namesObjects, so the
        // scrolls must hold the same number of entries in the same order as the list.
        string left = sortedNames[leftScrolls.SelectedIndex];
        string right = sortedNames[rightScrolls.SelectedIndex];

        //Check les noms s'ils sont découverts et ne sont pas barrés
        if (!namesObjects[leftScrolls.SelectedIndex].discovered ||
            !namesObjects[leftScrolls.SelectedIndex].enabled ||
            !namesObjects[rightScrolls.SelectedIndex].discovered ||
            !namesObjects[rightScrolls.SelectedIndex].enabled)
        {
            // A crossed-out name has enabled false, so choosing it fails even when it is part of
            // the correct pair.
            return false;
        }

        //Check les noms s'ils sont dans le bon ordre avec ordre
        if (left == sortedNames[CorrectName1] && right == sortedNames[CorrectName2])
        {
            // Example: with CorrectName1 = 2 and CorrectName2 = 5, left on 2 and right on 5 passes
            // here.
            return true;
        }

        //Check les noms s'ils sont dans le bon ordre sans ordre
        if (!orderMatter)
        {
            // With orderMatter false, left on 5 and right on 2 also passes; with it true, that
            // swap falls through to false.
            if (right == sortedNames[CorrectName1] && left == sortedNames[CorrectName2])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Return si tous les noms sont découverts
    /// </summary>
    public bool AreAllNamesDiscovered()
    {
        // True once the count of newly discovered names reaches the number of names.
        return NumberOfNameDiscovered >= namesObjects.Length;
    }

    /// <summary>
    /// Méthode appeler lors du premier passage devant la porte
    /// ie met au premier nom découvert le nom les scroll.
    /// </summary>
    public void OnlookDoor()
    {
        // If no name is both discovered and uncrossed, firstLookDoor stays false and the next look
        // tries again.
        if (!firstLookDoor)
        {
            //Positione le bon nom à gauche
            for (int i = 0; i < namesObjects.Length; i++)
            {
                if (namesObjects[i].enabled && namesObjects[i].discovered)
                {
                    // The left scroll goes to the lowest-index usable name.
                    leftScrolls.MoveTo(i);
                    firstLookDoor = true;
                    break;
                }
            }

            //Positione le bon nom à  droite
            for (int i = namesObjects.Length - 1; i >= 0; i--)
            {
                if (namesObjects[i].enabled && namesObjects[i].discovered)
                {
                    // The right scroll goes to the highest-index usable name, so with two or more
                    // usable names the sides start on different names, and with one they share it.
                    rightScrolls.MoveTo(i);
                    firstLookDoor = true;
                    break;
                }
            }
        }
    }

    #region etc
    public void OnLanguagueChange(int languageIndex)
    {
        GetNamesFromXml(Language.GetLanguageNameAt(languageIndex));
        // Resources.FindObjectsOfTypeAll also returns inactive scrolls, so every one is
        // reinitialised to pick up the rebuilt rows.
        UI_InfiniteScroll[] allinf = Resources.FindObjectsOfTypeAll<UI_InfiniteScroll>();
        foreach (UI_InfiniteScroll item in allinf)
        {
            item.Init();
        }
    }

    public void GetNamesFromXml(string language)
    {
        rawNames = Language.GetTextAtIndex(namesIndex);
        // Splitting on '\n' and then removing '\r' handles both LF and CRLF text; any empty line
        // becomes an empty name entry.
        sortedNames = rawNames.Split('\n');
        for (int i = 0; i < sortedNames.Length; i++)
        {

            sortedNames[i] = sortedNames[i].Replace("\r", string.Empty);
        }
        GenerateUIObjects();
    }
    #endregion
    #region UI GENERATION
    void ClearGeneratedObjects()
    {
        for (int i = 0; i < doorLists.Length; i++)
        {
            for (int j = doorLists[i].transform.childCount - 1; j >= 0; j--)
            {
                // Iterates backwards because removing a child shifts the later indices;
                // DestroyImmediate removes the rows at once, so old and new rows never coexist.
                DestroyImmediate(doorLists[i].transform.GetChild(j).gameObject);
            }
        }
    }

    public void GenerateUIObjects()
    {
        ClearGeneratedObjects();

        // New LaboNames start undiscovered and uncrossed, and their indices follow sortedNames.
        namesObjects = new LaboNames[sortedNames.Length];
        for (int i = 0; i < sortedNames.Length; i++)
        {


            DoorName[] doorNames = new DoorName[doorLists.Length];

            for (int j = 0; j < doorLists.Length; j++)
            {
                RectTransform TmpDoorObj = Instantiate(doorPrefab).GetComponent<RectTransform>();
                // Rows are parented in name order, so child order in each list matches
                // sortedNames.
                TmpDoorObj.SetParent(doorLists[j]);


                doorNames[j] = new DoorName(TmpDoorObj, sortedNames[i]);


            }

            namesObjects[i] = new LaboNames(sortedNames[i], doorNames);

        }
    }


    #endregion

    /// <summary>
    /// One name's discovered and crossed state, plus its row on every door list.
    /// </summary>
    [System.Serializable]
    public class LaboNames
    {
        public string name;
        public bool discovered;
        /// <summary>
        /// False means the name is crossed out.
        /// </summary>
        public bool enabled = true;
        public DoorName[] doorNames;

        public LaboNames(string _name, DoorName[] _doorNames)
        {
            name = _name;
            doorNames = _doorNames;
        }
        public void ToggleCross()
        {
            // SetCrossed stores its argument in enabled, so true shows the name and false crosses
            // it; this flips it.
            SetCrossed(!enabled);
        }
        public void SetCrossed(bool state)
        {
            // The early return keeps repeated calls from touching the door rows.
            if (enabled == state) { return; }
            enabled = state;

            for (int i = 0; i < doorNames.Length; i++)
            {
                doorNames[i].OnEnable(state);
            }
        }
        public void ToggleDiscovered()
        {
            SetDiscovered(!discovered);
        }
        /// <summary>
        /// Return si le nom à changé
        /// </summary>
        public bool SetDiscovered(bool state)
        {
            // Returning false on no change lets DiscoverName avoid counting a name twice.
            if (discovered == state) { return false; }
            discovered = state;

            if (state)
            {
                // Rows are revealed only when becoming discovered; setting the flag back to false
                // leaves the rows as they are.
                for (int i = 0; i < doorNames.Length; i++)
                {
                    doorNames[i].OnReveal();
                }
            }
            return true;
        }
    }

    [System.Serializable]
    public class DoorName
    {
        public string name;
        public bool enabled;
        public RectTransform rectTransform;

        public Text nameText;

        public DoorName(RectTransform obj, string _name)
        {
            rectTransform = obj;
            name = _name;
            obj.GetComponentInChildren<Text>().text = name;
            // The prefab needs a child named "Name" with a Text; that is the component shown or
            // hidden. The name itself goes into the first Text found.
            nameText = obj.transform.Find("Name").GetComponent<Text>();
        }


        public void OnReveal()
        {
            OnEnable(true);
        }
        public void OnEnable(bool _enabled)
        {
            enabled = _enabled;
            // Only the Text component is toggled; the row object stays active.
            nameText.enabled = _enabled;
        }
    }
}
