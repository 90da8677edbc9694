/*
 * Asset holding the reveal and hide settings: the RevealType for each, speeds in progress per
 * second, and curves that shape the progress.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Reveal", fileName = "RevealTemplate")]
public class RevealTemplate : ScriptableObject
{
    public PlaymakerCustomEnums.RevealType revealType;
    public PlaymakerCustomEnums.RevealType hideType;

    [Header("Reveal")]
    public float revealSpeed = 1;
    public AnimationCurve revealCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [Header("Hide")]
    public float hideSpeed = 1;
    public AnimationCurve hideCurve = AnimationCurve.Linear(0, 0, 1, 1);
}
