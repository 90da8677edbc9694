//Some tools I've made to debug this game
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FictionEngine.Engine;
using UnityEngine.AI;
using System.Linq;

/// <summary>
/// Debug menu that stays hidden until the player clicks a set sequence of screen points, optionally
/// while holding a key, and then draws IMGUI pages for level selection, game info, the loaded scene
/// hierarchy, screen settings and achievements. Whether the menu is open is decided by
/// debugCanvas.enabled, and the page drawn is decided by currentDebugMenu.
/// </summary>
public class MenuDebug : MonoBehaviour
{
    public static bool sceneDebuging = false;
    /// <summary>
    /// Disabled in Awake. OnActivate flips its enabled flag, and the current page follows that
    /// flag.
    /// </summary>
    public Canvas debugCanvas;
    /// <summary>
    /// Reset with ResetAll before a level picked from the list is loaded.
    /// </summary>
    public EmotionCollection emotionCollection = default;
    /// <summary>
    /// Its GameObject is switched on and off by the Toggle Debugs button.
    /// </summary>
    public UIDebug uiDebug = default;
    public GameObject speedCheat = default;
    [Header("Scene selection parameters")]
    public List<string> ScenesToIgnore = new List<string>();

    /// <summary>
    /// Half-width of the square hit box around each combinaison point, in fractions of screen width
    /// and height. With 0.1 around (0.5, 0.5), x and y must both lie strictly between 0.4 and 0.6.
    /// </summary>
    [Range(0, 1)]
    public float tolerance = 0.1f;
    [Header("Apparition Parameters")]
    public Area[] combinaison;
    /// <summary>
    /// Index of the next point expected. It goes back to 0 when the timer runs out and after
    /// activation.
    /// </summary>
    private int combinaisonIndex;
    public KeyCode keyNeeded;
    /// <summary>
    /// Counts down every frame. Each accepted click refills it, so the steps of the sequence must
    /// follow one another within timeIntervalForDoubleTap seconds.
    /// </summary>
    private float timerDoubleTap;
    public float timeIntervalForDoubleTap = 0.3f;

    /// <summary>
    /// Pixel margin kept on every side of the GUI area.
    /// </summary>
    private const float offset = 20f;
    /// <summary>
    /// Fraction of screen height the GUI area uses, measured from the bottom, so the top 15 percent
    /// stays free.
    /// </summary>
    private const float ratioDebugArea = 0.85f;

    private Vector2 scrollPosition;
    /// <summary>
    /// Button size as fractions of the screen. LevelButtonSize converts it to pixels on every read,
    /// so 1920x1080 gives 384x108.
    /// </summary>
    private static Vector2 _LevelButtonSize = new Vector2(0.2f, 0.1f);
    private static Vector2 LevelButtonSize
    {
        get { return new Vector2(_LevelButtonSize.x * Screen.width, _LevelButtonSize.y * Screen.height); }
    }
    private float framerate = 60f;
    private float avgDeltaTime = 0.02f;

    /// <summary>
    /// Starts as None, which draws nothing, so no page shows before activation.
    /// </summary>
    private DEBUGMENU currentDebugMenu;
    /// <summary>
    /// Set when pages change so that SceneInfoMenu rebuilds its snapshot on its next draw.
    /// </summary>
    private bool NeedUpdateScenesDisplay;
    /// <summary>
    /// Stays null until UpdateScenesToDisplay runs. SceneInfo is only entered through
    /// ToggleSceneInfoMenu, which raises the flag, so the snapshot is built before the loop reads
    /// it.
    /// </summary>
    private SceneInfoSceneDisplay[] scenesToDisplay;

    private void Awake()
    {
        debugCanvas.enabled = false;
    }

    void Update()
    {
        CheckCombinaison();
    }

    void CheckCombinaison()
    {
        // When keyNeeded is KeyCode.None, no key has to be held.
        bool keyPressed = keyNeeded == KeyCode.None || Input.GetKey(keyNeeded);
        timerDoubleTap -= Time.deltaTime;
        // Once the timer drops below zero, the sequence starts again from the first point.
        if (timerDoubleTap < 0)
        {
            combinaisonIndex = 0;
        }
        // Acts on release of the left button, and only if the pointer is on the currently expected
        // point.
        if (Input.GetMouseButtonUp(0) && MousePosOK() && keyPressed)
        {
            OnClickOnce();
        }

        // Exponential smoothing toward the instant rate 1/deltaTime. At 60 fps each frame closes
        // about 3.3 percent of the gap, or 1.7 percent for avgDeltaTime; Lerp clamps its factor to
        // 1 on very slow frames.
        framerate = Mathf.Lerp(framerate, 1f / Time.deltaTime, Time.deltaTime * 2);
        avgDeltaTime = Mathf.Lerp(avgDeltaTime, Time.deltaTime, Time.deltaTime);
    }

    bool MousePosOK()
    {
        return MousePos(new Vector2(combinaison[combinaisonIndex].xPos, combinaison[combinaisonIndex].yPos), tolerance);
    }

    bool MousePos(Vector2 desiredPos, float tolerance = 0.1f)
    {
        // Input.mousePosition is in pixels from the bottom-left corner, so dividing by the screen
        // size gives 0..1 on both axes.
        Vector2 mousePos = new Vector2((Input.mousePosition.x / Screen.width), (Input.mousePosition.y / Screen.height));
        // Strict comparisons make the box open. For (0, 0) with tolerance 0.1, only x and y from 0
        // up to just under 0.1 are accepted.
        return mousePos.x < desiredPos.x + tolerance && mousePos.x > desiredPos.x - tolerance &&
               mousePos.y < desiredPos.y + tolerance && mousePos.y > desiredPos.y - tolerance;
    }

    void OnClickOnce()
    {
        timerDoubleTap = timeIntervalForDoubleTap;
        // With two points, the first click moves the index from 0 to 1 and the second from 1 to 2,
        // which reaches Length and triggers OnActivate.
        combinaisonIndex++; //is checked before

        if (combinaisonIndex >= combinaison.Length)
        {
            OnActivate();
        }
    }

    /// <summary>
    /// Besides finishing the click sequence, this is also called after a level button is pressed,
    /// which closes the menu again.
    /// </summary>
    public void OnActivate()
    {
        combinaisonIndex = 0;
        debugCanvas.enabled = !debugCanvas.enabled;

        // Opening always lands on LevelSelection. Closing sets None, so OnGUI draws nothing while
        // the canvas is hidden.
        currentDebugMenu = debugCanvas.enabled ? DEBUGMENU.LevelSelection : DEBUGMENU.None;

        // Stops the player's CharacterMotor on both opening and closing. It assumes the player's
        // GameObject carries a CharacterMotor.
        PlayerController player = FindObjectOfType<PlayerController>();
        if (player != null)
            player.GetComponent<CharacterMotor>().StopImmediately();

        Canvas.ForceUpdateCanvases();
    }

    private void OnGUI()
    {
        // On a 1080-pixel-high screen the area starts at y = 162 + 20 = 182 and is 918 - 40 = 878
        // pixels high, with 20-pixel side margins.
        Rect menuDebugRect = new Rect(offset, Screen.height * (1 - ratioDebugArea) + offset, Screen.width - offset * 2f, Screen.height * ratioDebugArea - offset * 2f);
        GUILayout.BeginArea(menuDebugRect);
        switch (currentDebugMenu)
        {
            case DEBUGMENU.None:
                break;
            case DEBUGMENU.LevelSelection:
                LevelSelectionMenu();
                break;
            case DEBUGMENU.GameInfo:
                UpdateGameInfo();
                break;
            case DEBUGMENU.SceneInfo:
                SceneInfoMenu();
                break;
            case DEBUGMENU.ScreenFunctions:
                screenFunctions();
                break;
            case DEBUGMENU.Achievements:
                AchievementsMenu();
                break;
            default:
                break;
        }
        GUILayout.EndArea();
    }

    private void LevelSelectionMenu()
    {
        Rect rectButton = new Rect(0, 0, LevelButtonSize.x, LevelButtonSize.y);
        // Works on a copy of the skin's button style so the shared skin is left unchanged. The
        // font scales with the screen, giving 36 at a height of 1080.
        GUIStyle buttonStyleFitRect = new GUIStyle(GUI.skin.button);
        buttonStyleFitRect.stretchHeight = true;
        buttonStyleFitRect.stretchWidth = true;
        buttonStyleFitRect.fontSize = Screen.height / 30;

        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            string scenePath = SceneUtility.GetScenePathByBuildIndex(i);

            // The same element serves as the ignore-list key and as the name passed to
            // FadeAndLoadScene.
            string sceneName = DirectoryUtility.GetPathElement(scenePath, 0);

            if (ScenesToIgnore.Contains(sceneName))
                continue;

            // Before loading, emotions and global tags and counters are cleared. OnActivate then
            // closes the menu, because the canvas is enabled at that point.
            if (GUI.Button(rectButton, sceneName, buttonStyleFitRect))
            {
                emotionCollection.ResetAll();
                FictionGlobalObjects.instance.ClearAllTagsAndCounters();
                SceneController.instance.FadeAndLoadScene(sceneName);
                OnActivate();
            }
            // The rectangle only advances for scenes that got a button, so ignored scenes leave no
            // gap.
            rectButton = IncrementRect(rectButton);
        }
    }

    private void UpdateGameInfo()
    {
        // Rebuilt on every OnGUI call while this page is shown.
        StringBuilder gameInfo = new StringBuilder();

        gameInfo.Append("GAME INFOS : ");

        gameInfo.Append("\n<color=red>TIME</color>");

        gameInfo.Append("\n  frame count : " + Time.frameCount);
        gameInfo.Append("\n  time delta : " + string.Format("{0:0.0000}", avgDeltaTime));
        gameInfo.Append("\n  frame rate : " + string.Format("{0:00}", framerate));
        gameInfo.Append("\n  framerate target : " + Application.targetFrameRate);

        gameInfo.Append("\n<color=red>SYSTEM INFO</color>");

        gameInfo.Append("\n  deviceModel : " + SystemInfo.deviceModel);
        gameInfo.Append("\n  deviceName : " + SystemInfo.deviceName);
        gameInfo.Append("\n  deviceType : " + SystemInfo.deviceType);
        gameInfo.Append("\n  operatingSystem : " + SystemInfo.operatingSystem);
        gameInfo.Append("\n  processor : " + SystemInfo.processorCount + " x " + SystemInfo.processorFrequency);
        gameInfo.Append("\n  maxTextureSize : " + SystemInfo.maxTextureSize);
        gameInfo.Append("\n  systemMemorySize : " + SystemInfo.systemMemorySize + " Mb");
        gameInfo.Append("\n  graphicsMemorySize : " + SystemInfo.graphicsMemorySize + " Mb");

        gameInfo.Append("\n<color=red>MEMORY INFO</color>");

        gameInfo.Append("\n  GetTotalAllocatedMemoryLong : " + formatSizeToString(UnityEngine.Profiling.Profiler.GetTotalAllocatedMemoryLong()));
        gameInfo.Append("\n  GetTotalReservedMemoryLong : " + formatSizeToString(UnityEngine.Profiling.Profiler.GetTotalReservedMemoryLong()));
        gameInfo.Append("\n  GetTotalUnusedReservedMemoryLong : " + formatSizeToString(UnityEngine.Profiling.Profiler.GetTotalUnusedReservedMemoryLong()));
        // Passing true lets GC.GetTotalMemory force a collection before measuring, and this
        // happens on every draw of the page.
        gameInfo.Append("\n  Gc.GetTotalMemory : " + formatSizeToString(System.GC.GetTotalMemory(true)));

        for (int i = 0; i < 200; i++)
        {
            gameInfo.Append("\n  TEST SCROLL : " + i);
        }

        // GUI.skin is shared by all IMGUI drawing. The scrollbar is widened to 5 percent of screen
        // width (96 pixels at 1920) only around the scroll view, then restored.
        float thicknessRatio = 0.05f;
        float oldVerticalThickness = GUI.skin.verticalScrollbar.fixedWidth;
        float oldVerticalHandleThickness = GUI.skin.verticalScrollbarThumb.fixedWidth;

        GUI.skin.verticalScrollbar.fixedWidth = Screen.width * thicknessRatio;
        GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width * thicknessRatio;

        // All pages share one scrollPosition, and OnChangeMenu resets it to zero.
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.Label(gameInfo.ToString());
        GUILayout.EndScrollView();

        GUI.skin.verticalScrollbar.fixedWidth = oldVerticalThickness;
        GUI.skin.verticalScrollbarThumb.fixedWidth = oldVerticalHandleThickness;

    }

    private void SceneInfoMenu()
    {
        // Otherwise the snapshot is kept as it is, so objects created or destroyed later only
        // appear after REFRESH.
        if (GUILayout.Button("REFRESH") || NeedUpdateScenesDisplay)
        {
            UpdateScenesToDisplay();

            NeedUpdateScenesDisplay = false;
        }

        float thicknessRatio = 0.05f;
        float oldVerticalThickness = GUI.skin.verticalScrollbar.fixedWidth;
        float oldVerticalHandleThickness = GUI.skin.verticalScrollbarThumb.fixedWidth;

        GUI.skin.verticalScrollbar.fixedWidth = Screen.width * thicknessRatio;
        GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width * thicknessRatio;

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        for (int i = 0; i < scenesToDisplay.Length; i++)
        {
            scenesToDisplay[i].DisplayInfo();
        }
        GUILayout.EndScrollView();

        GUI.skin.verticalScrollbar.fixedWidth = oldVerticalThickness;
        GUI.skin.verticalScrollbarThumb.fixedWidth = oldVerticalHandleThickness;
    }

    void UpdateScenesToDisplay()
    {
        // SceneManager.sceneCount counts the scenes currently loaded, not those listed in build
        // settings.
        scenesToDisplay = new SceneInfoSceneDisplay[SceneManager.sceneCount];

        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            scenesToDisplay[i] = new SceneInfoSceneDisplay(SceneManager.GetSceneAt(i));
        }
    }

    void screenFunctions()
    {
        GUIStyle buttonStyleFitRect = new GUIStyle(GUI.skin.button);
        buttonStyleFitRect.stretchHeight = true;
        buttonStyleFitRect.stretchWidth = true;
        buttonStyleFitRect.fontSize = Screen.height / 30;

        // This page starts 10 pixels in, but wrapped rows restart at x = 0.
        Rect rectButton = new Rect(10, 0, LevelButtonSize.x, LevelButtonSize.y);

        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            string resolutionName = Screen.resolutions[i].width + "x" + Screen.resolutions[i].height;
            if (GUI.Button(rectButton, resolutionName, buttonStyleFitRect))
            {
                // Keeps the current fullscreen state and changes only the size.
                Screen.SetResolution(Screen.resolutions[i].width, Screen.resolutions[i].height, Screen.fullScreen);
            }
            rectButton = IncrementRect(rectButton);
        }

        if (GUI.Button(rectButton, "Toggle Fullscreen", buttonStyleFitRect))
        {
            // Uses Screen.currentResolution rather than the window size, and inverts fullscreen.
            Screen.SetResolution(Screen.currentResolution.width,

            Screen.currentResolution.height,
            !Screen.fullScreen);
        }

        rectButton = IncrementRect(rectButton);

        if (GUI.Button(rectButton, "Uncap FPS", buttonStyleFitRect))
        {
            // A value of -1 asks for the platform's default rate instead of a fixed cap.
            Application.targetFrameRate = -1;
        }

        rectButton = IncrementRect(rectButton);

        if (GUI.Button(rectButton, "Lock 60FPS", buttonStyleFitRect))
        {
            Application.targetFrameRate = 60;
        }

        rectButton = IncrementRect(rectButton);

        if (GUI.Button(rectButton, "Lock 30 FSP", buttonStyleFitRect))
        {
            Application.targetFrameRate = 30;
        }

        rectButton = IncrementRect(rectButton);

        if (GUI.Button(rectButton, "Lock 10 FSP", buttonStyleFitRect))
        {
            Application.targetFrameRate = 10;
        }

        rectButton = IncrementRect(rectButton);

        if (GUI.Button(rectButton, "Toggle Debugs", buttonStyleFitRect))
        {
            uiDebug.gameObject.SetActive(!uiDebug.gameObject.activeSelf);
        }

        rectButton = IncrementRect(rectButton);

        if (GUI.Button(rectButton, "Toggle Speed Cheat", buttonStyleFitRect))
        {
            speedCheat.SetActive(!speedCheat.activeSelf);
        }

        rectButton = IncrementRect(rectButton);

        if (GUI.Button(rectButton, "Clear Save", buttonStyleFitRect))
        {
            // Erases every PlayerPrefs key, then sets checkpoint 0 with an empty string through
            // GameDataManager.
            PlayerPrefs.DeleteAll();
            GameDataManager.instance.SetCheckpointID(0, string.Empty);
        }

        rectButton = IncrementRect(rectButton);
    }

    private void AchievementsMenu()
    {
        // Rich text lets the color tags render. The font is height/25, which is 43 at a height of
        // 1080.
        GUIStyle buttonStyleFitRect = new GUIStyle(GUI.skin.label);
        buttonStyleFitRect.richText = true;
        buttonStyleFitRect.fontSize = Screen.height / 25;

        var achievements = AchievementsDatabase.achievementsDatabase.allAchievements;

        string achievementsDebug = string.Empty;

        for (int i = 0; i < achievements.Length; i++)
        {
            // Entries for which AchievementsPlatform.instance.Exists returns true are drawn white,
            // the others red.
            bool achievementUnlock = AchievementsPlatform.instance.Exists(achievements[i]);
            achievementsDebug += achievementUnlock ? "<color=#ffffffff>" : "<color=#ff0000ff>";

            achievementsDebug += "\nName : " + achievements[i].name +
                                 "\n        Description : " + achievements[i].description +
                                 "\n        ID : " + achievements[i].plateformID +
                                 "\n        Validated ? : " + achievements[i].validated;

            // Each entry opens and closes its own color tag, so colors do not leak into the next
            // entry.
            achievementsDebug += "</color>";
        }

        float thicknessRatio = 0.05f;
        float oldVerticalThickness = GUI.skin.verticalScrollbar.fixedWidth;
        float oldVerticalHandleThickness = GUI.skin.verticalScrollbarThumb.fixedWidth;

        GUI.skin.verticalScrollbar.fixedWidth = Screen.width * thicknessRatio;
        GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width * thicknessRatio;

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.Label(achievementsDebug, buttonStyleFitRect);
        GUILayout.EndScrollView();

        GUI.skin.verticalScrollbar.fixedWidth = oldVerticalThickness;
        GUI.skin.verticalScrollbarThumb.fixedWidth = oldVerticalHandleThickness;
    }

    /// <summary>
    /// Uses decimal megabytes, floored. For example, 2,500,000 becomes "2 Mb", while exactly
    /// 1,000,000 is not greater and prints as "1000000 bytes". Long arguments arrive converted to
    /// float.
    /// </summary>
    public static string formatSizeToString(float size)
    {
        if (size > 1000 * 1000)
            return (Mathf.FloorToInt(size / (1000 * 1000))) + " Mb";
        else
            return size + " bytes";
    }

    /// <summary>
    /// Shared by every page switch. It stops the player and rewinds the single scroll position so a
    /// new page does not open half-scrolled.
    /// </summary>
    void OnChangeMenu()
    {
        PlayerController player = FindObjectOfType<PlayerController>();
        if (player != null)
            player.GetComponent<CharacterMotor>().StopImmediately();

        scrollPosition = Vector2.zero;

    }

    /// <summary>
    /// These methods only choose the page; visibility stays with debugCanvas and OnActivate.
    /// </summary>
    public void ToggleLevelSelectionMenu()
    {
        OnChangeMenu();
        currentDebugMenu = DEBUGMENU.LevelSelection;
    }
    public void ToggleGameInfoMenu()
    {
        OnChangeMenu();
        currentDebugMenu = DEBUGMENU.GameInfo;
    }
    public void ToggleSceneInfoMenu()
    {
        OnChangeMenu();
        currentDebugMenu = DEBUGMENU.SceneInfo;

        NeedUpdateScenesDisplay = true;
    }

    public void ToggleScreenFunctions()
    {
        OnChangeMenu();
        currentDebugMenu = DEBUGMENU.ScreenFunctions;

        NeedUpdateScenesDisplay = true;
    }

    public void ToggleAchievementMenu()
    {
        OnChangeMenu();
        currentDebugMenu = DEBUGMENU.Achievements;

        NeedUpdateScenesDisplay = true;
    }

    #region SceneDisplayClasses
    /// <summary>
    /// Snapshot of one scene's root objects, taken once in the constructor and redrawn from then
    /// on.
    /// </summary>
    private class SceneInfoSceneDisplay
    {
        /// <summary>
        /// A static style created by the first instance, inside OnGUI where GUI.skin can be read.
        /// </summary>
        static GUIStyle displayStyle;
        public string sceneName;
        public SceneInfoObjectDisplay[] rootGameObjects;

        public SceneInfoSceneDisplay(Scene scene)
        {
            sceneName = scene.name;

            GameObject[] rootGameObj = scene.GetRootGameObjects();
            rootGameObjects = new SceneInfoObjectDisplay[rootGameObj.Length];

            for (int i = 0; i < rootGameObj.Length; i++)
            {
                SceneInfoObjectDisplay infoDisplay = new SceneInfoObjectDisplay(rootGameObj[i]);

                rootGameObjects[i] = infoDisplay;
            }

            if (displayStyle == null)
                SetupStyle();
        }
        void SetupStyle()
        {
            displayStyle = new GUIStyle(GUI.skin.label);
            // Doubles the font size of the label style it copies.
            displayStyle.fontSize *= 2;
            displayStyle.richText = true;
        }

        public void DisplayInfo()
        {
            GUILayout.Label("<b>" + sceneName + "</b>");
            for (int i = 0; i < rootGameObjects.Length; i++)
            {
                rootGameObjects[i].DisplayInfo();
            }
            // Leaves 30 pixels between scenes.
            GUILayout.Space(30);
        }
    }
    /// <summary>
    /// Tree node for one GameObject. Its whole subtree is built recursively at construction, so
    /// children added later are not shown.
    /// </summary>
    private class SceneInfoObjectDisplay
    {
        public GameObject gameObject;
        public string objectName;

        public Component[] components;
        public string compnamesForm = string.Empty;
        public string[] compNames;
        public SceneInfoObjectDisplay[] children;
        /// <summary>
        /// False by default, so each node starts collapsed.
        /// </summary>
        bool showChildren;

        int indentSpace = 15;
        /// <summary>
        /// Each node has its own style because it sets its text color before every draw.
        /// </summary>
        GUIStyle displayStyle;

        public SceneInfoObjectDisplay(GameObject obj)
        {
            // Reads GUI.skin, so nodes must be constructed during OnGUI, as SceneInfoMenu does.
            SetupStyle();

            gameObject = obj;
            objectName = obj.name;

            components = obj.GetComponents<Component>();
            compNames = new string[components.Length];
            for (int i = 0; i < components.Length; i++)
            {
                // A component whose script cannot be loaded compares equal to null and is listed
                // as NULL.
                if (components[i] == null)
                    compNames[i] = "NULL";
                else
                    compNames[i] = components[i].GetType().Name;
            }

            children = new SceneInfoObjectDisplay[gameObject.transform.childCount];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = new SceneInfoObjectDisplay(gameObject.transform.GetChild(i).gameObject);
            }

            // Index 0 is the Transform and is skipped. For Transform, MeshFilter and MeshRenderer
            // this gives " _ Compo : MeshFilter-MeshRenderer", which DisplayInfo then rebuilds
            // each frame.
            if (compNames.Length > 1)
            {
                compnamesForm = " _ Compo : ";
                for (int i = 1; i < compNames.Length; i++)
                {
                    compnamesForm += compNames[i] + (i != compNames.Length - 1 ? "-" : string.Empty);
                }
            }
        }
        void SetupStyle()
        {
            displayStyle = new GUIStyle(GUI.skin.button);
            displayStyle.alignment = TextAnchor.MiddleLeft;
            displayStyle.richText = true;
        }
        public void DisplayInfo(int hierachy = 0)
        {
            GUILayout.BeginHorizontal();
            // Indents 15 pixels per depth level, so depth 2 is indented 30 pixels.
            GUILayout.Space(hierachy * indentSpace);
            // Rebuilt every draw so that live FSM state names and NavMesh area masks stay current.
            UpdateComponentsDisplay();

            string label = string.Empty;
            if (children.Length > 0)
            {
                label += showChildren ? "▼" : "►";
            }
            label += objectName;

            // Appends the local position, each axis passed through MathsExtentions.Truncate with
            // 1.
            label += " _ p(" + MathsExtentions.Truncate(gameObject.transform.localPosition.x, 1) + ", " + MathsExtentions.Truncate(gameObject.transform.localPosition.y, 1) + ", " + MathsExtentions.Truncate(gameObject.transform.localPosition.z, 1) + ")";
            label += compnamesForm;

            // Uses activeSelf, so an active child of an inactive parent still shows white.
            displayStyle.normal.textColor = gameObject.activeSelf ? Color.white : Color.grey;

            // The same text is given as tooltip.
            if (GUILayout.Button(new GUIContent(label, label), displayStyle))
            {
                if (Event.current.button == 0) //left click
                {
                    showChildren = !showChildren;
                }
                else if (Event.current.button == 1) //right click
                {
                    gameObject.SetActive(!gameObject.activeSelf);
                }
                else if (Event.current.button == 2) //middle click
                {
                    showChildren = !showChildren;
                }
            }

            GUILayout.EndHorizontal();
            // Children are drawn under the row, one level deeper.
            if (showChildren)
            {
                for (int i = 0; i < children.Length; i++)
                {
                    children[i].DisplayInfo(hierachy + 1);
                }
            }
        }

        void UpdateComponentsDisplay()
        {
            if (compNames.Length <= 0)
                return;

            compnamesForm = " _ Compo : ";

            for (int i = 1; i < compNames.Length; i++)
            {
                // The separator comes before any tag. Transform, PlayMakerFSM, NavMeshAgent gives
                // " _ Compo : PlayMakerFSM//[State = (X)]NavMeshAgent[Mask = M]".
                compnamesForm += compNames[i] + (i != compNames.Length - 1 ? "//" : string.Empty);
                var type = components[i] != null ? components[i].GetType() : null;

                // Matches exact types only, so subclasses get no tag. Missing components have a
                // null type and match nothing.
                if (type == typeof(PlayMakerFSM))
                {
                    PlayMakerFSM play = components[i] as PlayMakerFSM;
                    compnamesForm += "[State = (" + play.ActiveStateName + ")]";
                }
                else if (type == typeof(NavMeshAgent))
                {
                    NavMeshAgent navMesh = components[i] as NavMeshAgent;
                    compnamesForm += "[Mask = " + navMesh.areaMask + "]";
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Serializable so the combinaison array can be edited in the inspector, with both coordinates
    /// kept to 0..1.
    /// </summary>
    [System.Serializable]
    public class Area
    {
        [Range(0, 1)]
        public float xPos;
        [Range(0, 1)]
        public float yPos;

        public Area(float x, float y)
        {
            xPos = x;
            yPos = y;
        }
    }
    public enum DEBUGMENU
    {
        None = 0,
        LevelSelection,
        GameInfo,
        SceneInfo,
        ScreenFunctions,
        Achievements
    }

    /// <summary>
    /// Replaces the sequence with two clicks near the bottom-left corner, with no key needed. With
    /// tolerance 0.1, both clicks must land within 10 percent of width and height from that corner
    /// and within timeIntervalForDoubleTap of each other.
    /// </summary>
    public void SetEasyCombinaison()
    {
        keyNeeded = KeyCode.None;
        combinaison = new Area[2] { new Area(0.0f, 0.0f), new Area(0.0f, 0.0f) };
    }

    /// <summary>
    /// Steps right by 1.2 button widths and wraps when the next button plus 20 pixels would pass
    /// the screen edge. At 1920 wide, buttons sit at 0, 460.8, 921.6 and 1382.4, then 1843.2 + 384
    /// + 20 &gt; 1920 wraps the next one to a new row 129.6 lower.
    /// </summary>
    Rect IncrementRect(Rect rect)
    {
        rect.x += (LevelButtonSize.x) * 1.2f;
        if (rect.x + LevelButtonSize.x + 20 > Screen.width)
        {
            rect.x = 0;
            rect.y += (LevelButtonSize.y) * 1.2f;
        }
        return rect;
    }
}
