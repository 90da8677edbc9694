/*
 * Reveal manager for the SpriteRenderers under this object. Each animated target, the renderer's
 * parent or the renderer itself when its parent is this object, gets a RevealState with progress
 * and the scale and alpha captured by UpdateLists. Revealing or hiding sets a target progress of 1
 * or 0 and snaps the object to its starting look. Update then moves progress at the template's
 * speed, shapes it with the matching curve and applies it as scale, alpha or both. SetAlpha
 * deactivates a target whose alpha is zero.
 */
using System;
using UnityEngine;

public class Solo_RevealAnimationManager : RevealAnimationManager
{
    [Serializable]
    public class RevealState
    {
        public bool revealed;
        public float progress;

        /// <summary>
        /// Static, so every state shares the same hidden scale.
        /// </summary>
        public static Vector3 minScale = Vector3.zero;
        public const float minAlpha = 0f;


        public float targetProgress = 1;

        public Vector3 maxScale = Vector3.one;
        public float MaxAlpha = 1f;

        /// <summary>
        /// A zero scale is replaced by one, so an object captured while shrunk still pops to a
        /// visible size.
        /// </summary>
        public RevealState(Vector3 _scale, float _alpha = 0)
        {
            MaxAlpha = _alpha;
            maxScale = _scale == Vector3.zero ? Vector3.one : _scale;
        }

        public void Reveal(RevealTemplate template)
        {
            // Update animates only states marked revealed; Hide keeps the mark so the hide can
            // still run.
            revealed = true;
            targetProgress = 1;
        }
        public void Hide(RevealTemplate template)
        {
            targetProgress = 0;
        }

        public Vector3 GetScale(float curveProgress)
        {
            return Vector3.LerpUnclamped(minScale, maxScale, curveProgress);
        }

        public float GetAlpha(float curveProgress)
        {
            return Mathf.LerpUnclamped(minAlpha, MaxAlpha, curveProgress);
        }
    }

    public RevealProgress startState;
    public RevealTemplate template;

    public Transform[] targets;
    public SpriteRenderer[] renderers;
    public GlobalColor[] globalColors;
    /// <summary>
    /// Parallel to renderers, targets and globalColors by index; UpdateLists builds all four with
    /// equal lengths.
    /// </summary>
    public RevealState[] wantedStaes;

    Color colorTemp;
    /// <summary>
    /// Shared scratch state: UpdateRevealState reads tempState, so every caller assigns it first.
    /// </summary>
    RevealState tempState;
    float tempProgress;

    public RevealGroup revealGroup;
    bool revealed;

    public bool setupAtStart = true;

    public enum RevealProgress
    {
        Reveal,
        Hide,
        None
    }

    /// <summary>
    /// Rebuilds all four arrays from the current children and recaptures each target's scale and
    /// its renderer's alpha as the fully shown values.
    /// </summary>
    public void UpdateLists()
    {
        renderers = GetComponentsInChildren<SpriteRenderer>();
        targets = new Transform[renderers.Length];
        wantedStaes = new RevealState[renderers.Length];
        globalColors = new GlobalColor[renderers.Length];

        revealGroup = GetComponent<RevealGroup>();

        for (int i = 0; i < renderers.Length; i++)
        {
            targets[i] = renderers[i].transform.parent;
            if (targets[i] == transform)
                targets[i] = renderers[i].transform;
            globalColors[i] = renderers[i].GetComponent<GlobalColor>();
            wantedStaes[i] = new RevealState(targets[i].localScale, renderers[i].color.a);
        }
    }


    public void Awake()
    {
        if (setupAtStart)
            SetupAtStart();
    }

    private void SetupAtStart()
    {
        // With startState None nothing is prepared. Otherwise every index goes through
        // SetReadyForReveal with target 0, using the reveal or the hide type.
        PlaymakerCustomEnums.RevealType revealType = PlaymakerCustomEnums.RevealType.FADE;

        switch (startState)
        {
            case RevealProgress.Reveal:
                revealType = template.revealType;
                break;
            case RevealProgress.Hide:
                revealType = template.hideType;
                break;
            default:
                return;
        }

        for (int i = 0; i < renderers.Length; i++)
        {
            SetReadyForReveal(revealType, i, 0);
        }
    }

    public void Update()
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            tempState = wantedStaes[i];
            // States never revealed are skipped, so hiding one that was never revealed does not
            // animate it.
            if (!tempState.revealed)
                continue;

            if (tempState.progress == tempState.targetProgress)
                continue;

            // A target of 0 uses the hide speed, curve and type, and a target of 1 uses the reveal
            // ones. With revealSpeed 2, progress goes from 0 to 1 in half a second.
            if (tempState.targetProgress == 0)
            {
                tempState.progress = Mathf.MoveTowards(tempState.progress, tempState.targetProgress, Time.deltaTime * template.hideSpeed);
                tempProgress = template.hideCurve.Evaluate(tempState.progress);
                UpdateRevealState(template.hideType, i, tempProgress);
            }
            else if (tempState.targetProgress == 1)
            {
                tempState.progress = Mathf.MoveTowards(tempState.progress, tempState.targetProgress, Time.deltaTime * template.revealSpeed);

                tempProgress = template.revealCurve.Evaluate(tempState.progress);
                UpdateRevealState(template.revealType, i, tempProgress);
            }
        }
    }

    private void UpdateRevealState(PlaymakerCustomEnums.RevealType revealType, int index, float progress)
    {
        switch (revealType)
        {
            case PlaymakerCustomEnums.RevealType.POP:
                targets[index].localScale = tempState.GetScale(progress);
                break;
            case PlaymakerCustomEnums.RevealType.FADE:
                SetAlpha(index, tempState.GetAlpha(progress));
                break;
            case PlaymakerCustomEnums.RevealType.FADE_AND_POP:
                targets[index].localScale = tempState.GetScale(progress);
                SetAlpha(index, tempState.GetAlpha(progress));
                break;
            default:
                Debug.LogError("Reveal type not suported");
                break;
        }
    }

    private void SetReadyForReveal(PlaymakerCustomEnums.RevealType revealType, int index, int targetProgress)
    {
        // Runs only when the state rests at an end; a reversal mid-animation keeps the current
        // look, and Update continues from the current progress.
        if (wantedStaes[index].progress == 0 || wantedStaes[index].progress == 1)
        {
            tempState = wantedStaes[index];

            RevealState state = wantedStaes[index];
            // Sets the look at the start of the move: shown for a hide, hidden for a reveal, with
            // the channel the type does not animate at full.
            switch (revealType)
            {
                case PlaymakerCustomEnums.RevealType.POP:
                    targets[index].localScale = targetProgress == 0 ? state.maxScale : RevealState.minScale;
                    SetAlpha(index, wantedStaes[index].MaxAlpha);
                    break;
                case PlaymakerCustomEnums.RevealType.FADE:
                    targets[index].localScale = state.maxScale;
                    SetAlpha(index, targetProgress == 0 ? state.MaxAlpha : RevealState.minAlpha);
                    break;
                case PlaymakerCustomEnums.RevealType.FADE_AND_POP:
                    targets[index].localScale = targetProgress == 0 ? state.maxScale : RevealState.minScale;
                    SetAlpha(index, targetProgress == 0 ? wantedStaes[index].MaxAlpha : RevealState.minAlpha);
                    break;
            }

            float progress = 0;

            if (targetProgress == 0)
            {
                progress = template.hideCurve.Evaluate(tempState.progress);
            }
            else if (targetProgress == 1)
            {
                progress = template.revealCurve.Evaluate(tempState.progress);
            }

            // Then overwrites the animated channels using the curve at the current progress. A
            // fresh state at 0 with a linear curve and FADE ends with full scale and alpha 0.
            UpdateRevealState(revealType, index, progress);
        }
    }

    public override Transform[] GetTransforms()
    {
        return targets;
    }

    public override void RevealObjectAtIndex(int index)
    {
        // Marks the manager as revealed, which lets RevealAll act on every index.
        revealed = true;
        // An index that is already fully revealed is left alone.
        if (wantedStaes[index].progress == 1)
            return;

        wantedStaes[index].Reveal(template);
        SetReadyForReveal(template.revealType, index, 1);
    }

    public void HideObjectAtIndex(int index)
    {
        wantedStaes[index].Hide(template);
        SetReadyForReveal(template.hideType, index, 0);
    }

    public void RevealAll()
    {
        for (int i = 0; i < wantedStaes.Length; i++)
        {
            // Until some index has been revealed, this reveals only states already marked
            // revealed; after that it reveals every index.
            if (!wantedStaes[i].revealed && !revealed)
                continue;

            RevealObjectAtIndex(i);
        }
    }

    public void HideAll()
    {
        for (int i = 0; i < wantedStaes.Length; i++)
        {
            if (!wantedStaes[i].revealed)
                continue;

            HideObjectAtIndex(i);
        }

        // Also drops any spread still scheduled on the RevealGroup, so no reveal fires after the
        // hide.
        revealGroup.CancelRevealing();
    }

    public void SetTemplate(RevealTemplate newTemplate)
    {
        template = newTemplate;
    }

    private void SetAlpha(int index, float alpha)
    {
        // When a GlobalColor exists, the alpha goes to its startAlpha instead of the renderer
        // colour.
        if (globalColors[index] != null)
        {
            globalColors[index].startAlpha = alpha;
        }
        else
        {
            colorTemp = renderers[index].color;
            colorTemp.a = alpha;
            renderers[index].color = colorTemp;
        }

        // A target at or below Epsilon alpha is deactivated, and any higher alpha reactivates it.
        targets[index].gameObject.SetActive(alpha > Mathf.Epsilon);
    }


}
