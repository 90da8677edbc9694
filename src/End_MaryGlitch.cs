/*
 * Plays a scripted uninstall and reinstall sequence on a UI text and image. LaunchDesinstallation
 * starts the Desinstall step. There, each frame rebuilds the text: it lists finished levels, shows
 * a percentage for the current level, flickers screenshots of that level and fires events as
 * levels finish. SetStep can move to Reinstall, where progress follows this object's Animator
 * state while glitch copies of random screenshots grow and fade in. The StringBuilder is recreated
 * on each Update, filled by the step methods and written out with a blinking cursor in every step
 * except Disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class End_MaryGlitch : MonoBehaviour
{
    public Text displayText;
    public Image displayImage;
    /// <summary>
    /// Packs two ranges: x to y for the horizontal anchored position and z to w for the vertical
    /// one.
    /// </summary>
    public Vector4 imageOffsetRandom;

    Animator animator;
    public Animator playerAnimator;

    public enum Step { Desinstall, Reinstall, Wait, Disabled }
    public Step step;

    [System.Serializable] public class LevelGlitched
    {
        public string name;
        public Sprite[] images;
    }

    public LevelGlitched[] levels;

    /// <summary>
    /// Stays at -1 until the uninstall is launched; ProgressUninstall then clears the text.
    /// </summary>
    int currentLevel = -1;
    float currentLevelProgress;

    public float timeForEachLevel = 5f;
    [Range(0f, 1f)] public float screenshotFrequency = 0.2f;
    /// <summary>
    /// Finished levels further back than this are dropped from the log; with 3 and current level 6,
    /// levels 3 to 5 are listed above level 6.
    /// </summary>
    [HideInInspector]
    public float backlogLengh = 3f;

    public UnityEvent OnSlow;
    public UnityEvent OnEndUnistall;
    public UnityEvent OnMiddleReinstall;
    bool middlereinstall = false;
    public UnityEvent OnEndReinstall;
    // Use this for initialization
    void Start()
    {
        // Starting at infinity makes the first Reinstall frame spawn a glitch image at once.
        timer = Mathf.Infinity;
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        sb = new StringBuilder();
        switch (step)
        {
            case Step.Desinstall:
                ProgressUninstall();
                break;
            case Step.Reinstall:
                ProgressReinstall();
                break;
            case Step.Wait:
                break;

            case Step.Disabled:

                // Returning here skips the text assignment, so whatever was last displayed stays.
                return;
        }
        // The cursor blinks: "|" is appended during the first half of each second of game time.
        if (Time.time % 1f <= 0.50f)
        {
            sb.Append("|");
        }

        displayText.text = sb.ToString();
    }



    StringBuilder sb = new StringBuilder();

    public void LaunchDesinstallation()
    {
        step = Step.Desinstall;
        currentLevel = 0;

        animator.SetTrigger("Activate");
    }
    public void SetStep(Step _step)
    {
        step = _step;
        // Resets to infinity so that entering Reinstall spawns a glitch on its first frame.
        timer = Mathf.Infinity;
    }
    void ProgressUninstall()
    {
        if (currentLevel == -1)
        {
            displayText.text = string.Empty;
            return;
        }
        string desinstall = Language.GetTextAtIndex(6666);
        string desinstalled = Language.GetTextAtIndex(6667);
        for (int i = 0; i < levels.Length; i++)
        {
            // Levels after the current one are not listed yet.
            if (i > currentLevel)
                break;

            if (i != currentLevel)
            {
                if (currentLevel - i > backlogLengh)
                    continue;

                sb.Append(desinstall);
                sb.Append(" \"");
                sb.Append(levels[i].name); sb.Append("\" ");
                sb.Append(desinstalled);
                sb.Append("\n");
            }
            else
            {
                sb.Append(desinstall);
                sb.Append(" \"");
                sb.Append(levels[i].name); sb.Append("\" ");
                sb.Append((int)currentLevelProgress);
                sb.Append("%\n");

                FlickerImage(i);

                // Progress gains 100 per timeForEachLevel seconds; with 5 s and a 0.02 s frame, it
                // adds 0.4.
                currentLevelProgress += Time.deltaTime * 100 / timeForEachLevel;
                if (currentLevelProgress >= 100)
                {
                    currentLevelProgress = 0f;
                    // The index advances inside the loop. On the next iteration i equals the new
                    // current level, so that level appears at 0% in the same frame. After the last
                    // level the loop ends, and later frames show only the backlog.
                    currentLevel++;

                    OnNextLevel(i);
                    continue;
                }
            }
        }
    }


    List<GlitchImage> glitchImages = new List<GlitchImage>();
    float timer;
    void ProgressReinstall()
    {
        sb.Append(Language.GetTextAtIndex(6668));


        // Progress is the normalized time of the current state on layer 0, scaled and clamped to
        // 0..100; 0.5 gives 50.
        int progress = (int)(100 * animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        progress = Mathf.Clamp(progress, 0, 100);
        sb.Append(progress); sb.Append("%");

        // The timer rises by 50 per second. A glitch spawns when it passes 1/screenshotFrequency;
        // with 0.2 that is 5, so one spawns every 0.1 s.
        timer += Time.deltaTime * 50f;
        if (timer > 1f / screenshotFrequency)
        {
            timer = 0f;

            int random = UnityEngine.Random.Range(0, levels.Length);

            displayImage.rectTransform.anchoredPosition = new Vector2(UnityEngine.Random.Range(imageOffsetRandom.x, imageOffsetRandom.y), UnityEngine.Random.Range(imageOffsetRandom.z, imageOffsetRandom.w));
            bool x = UnityEngine.Random.value > .5f;
            bool y = UnityEngine.Random.value > .5f;
            displayImage.rectTransform.localScale = new Vector3(x ? -1 : 1, y ? -1 : 1, 1);
            displayImage.sprite = levels[random].images[UnityEngine.Random.Range(0, levels[random].images.Length)];
            // Copies live for timeForEachLevel seconds and start invisible at zero scale;
            // UpdateReinstall grows and fades them in.
            GlitchImage newGlitch = GlitchImage.Create(displayImage, timeForEachLevel);

            newGlitch.SetAlpha(0);
            newGlitch.image.rectTransform.localScale = Vector3.zero;

            glitchImages.Add(newGlitch);
        }

        // The loop runs backwards so removals do not skip entries. Destroyed copies compare equal
        // to null through Unity's object equality and are dropped.
        for (int i = glitchImages.Count - 1; i >= 0; i--)
        {
            if (glitchImages[i].gameobject == null)
            {
                glitchImages.RemoveAt(i);
                continue;
            }

            glitchImages[i].UpdateReinstall();
        }

        // The flag latches, so OnMiddleReinstall fires once.
        if (progress >= 50 && !middlereinstall) {
            middlereinstall = true;
            OnMiddleReinstall.Invoke();

        }
        // Switching to Wait stops ProgressReinstall, so the end trigger and event fire once.
        if (progress >= 100)
        {
            step = Step.Wait;
            animator.SetTrigger("Activate");
            OnEndReinstall.Invoke();
        }
    }

    /// <summary>
    /// The index is the level just finished. After index 1 the player stands up. After the
    /// second-to-last level the slow event and a delayed look-around follow, and after the last
    /// level OnEndUnistall fires.
    /// </summary>
    void OnNextLevel(int index)
    {
        if (index == 1) {
            playerAnimator.SetTrigger("Stand up");
        }
        if (index == levels.Length - 2) {
            animator.SetTrigger("Activate");
            OnSlow.Invoke();
            StartCoroutine(WaitLookAround());
        }
            
        if ( index == levels.Length - 1)
        {
            OnEndUnistall.Invoke();
        }
    }

    IEnumerator  WaitLookAround()
    {
        yield return new WaitForSeconds(1);
        playerAnimator.SetTrigger("LookAround");
    }

    void FlickerImage(int i)
    {
        // Each frame it fires with probability screenshotFrequency. The shown image is moved,
        // mirrored on each axis with a 50% chance and given a random sprite of this level, then
        // cloned for 0.25 s.
        if (UnityEngine.Random.value < screenshotFrequency)
        {
            displayImage.rectTransform.anchoredPosition = new Vector2( 
                UnityEngine.Random.Range(imageOffsetRandom.x, imageOffsetRandom.y), 
                UnityEngine.Random.Range(imageOffsetRandom.z, imageOffsetRandom.w));
            bool x = UnityEngine.Random.value > .5f;
            bool y = UnityEngine.Random.value > .5f;
            displayImage.rectTransform.localScale = new Vector3(x ? -1 : 1, y ? -1 : 1, 1);
            displayImage.sprite = levels[i].images[UnityEngine.Random.Range(0, levels[i].images.Length)];
            GlitchImage.Create(displayImage, .25f);
        }
    }

    class GlitchImage
    {
        public GameObject gameobject;
        public Image image;
        float scale;
        public float lifeTime = .25f;

        /// <summary>
        /// Clones the prefab under the same parent at the same world position, activates it and
        /// schedules it for destruction after the given lifetime.
        /// </summary>
        public static GlitchImage Create(Image prefab, float _lifetime = .25f)
        {
            GlitchImage glitch = new GlitchImage();

            glitch.lifeTime = _lifetime;

            glitch.gameobject = Instantiate(prefab.gameObject, prefab.transform.parent);
            glitch.gameobject.transform.position = prefab.transform.position;

            glitch.gameobject.SetActive(true);
            Destroy(glitch.gameobject, glitch.lifeTime);

            glitch.image = glitch.gameobject.GetComponent<Image>();

            return glitch;
        }

        public void UpdateReinstall()
        {
            // Alpha rises by deltaTime / min(lifeTime/2, 5); with lifeTime 5 it reaches 1 after
            // 2.5 s. Scale grows at 2/lifeTime per second and reaches 1 at the same time, while
            // the position eases toward the parent's local origin.
            SetAlpha(image.color.a + Time.deltaTime / Mathf.Min((lifeTime / 2f), 5f));
            scale += Time.deltaTime / lifeTime * 2;
            image.rectTransform.localScale = Vector3.one * scale;
            image.rectTransform.localPosition = Vector3.Lerp(image.rectTransform.localPosition, Vector3.zero, Time.deltaTime / lifeTime);
        }

        public void SetAlpha(float value)
        {
            Color color = image.color;
            color.a = value;
            image.color = color;
        }
    }
}
