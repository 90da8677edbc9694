/*
 * Trigger variant that reveals each target individually, once, when it is in range of
 * overridePlayer or, if that is unset, the player; a revealed flag per target prevents repeats.
 * When headSc is set, the first reveal in a frame calls RevealFogEvent and ends that frame's scan.
 */
using UnityEngine;

public class RevealGroup_WhiteLabo : RevealGroup
{	
	bool[] revealed;
	public Transform overridePlayer;

	[HideInInspector] public float distanceBonus;

	public head_whiteLabo headSc;

	void Start()
	{
		base.Start();

		revealed = new bool[m_transforms.Length];

		for (int i = 0; i < m_transforms.Length; i++) {
			revealed[i] = false;
		}
	}

	public override void Listening()
	{
        Vector3 playerPos = overridePlayer ? overridePlayer.position : m_player.position;
        // The bonus is added to the squared range: range 2 (squared 4) with bonus 5 gives 9, so
        // the effective range is 3.
        var totalDist = distanceFromPlayerSqr + distanceBonus;

        for (int i = 0; i < m_transforms.Length; i++)
        {
        	if (revealed[i])
                continue;

        	var dist = Vector3.SqrMagnitude(m_transforms[i].position - playerPos);

        	if (dist <= totalDist)
        	{
        		animationManager.RevealObjectAtIndex(i);
        		revealed[i] = true;

                if (headSc != null)
                {
                    headSc.RevealFogEvent();
                    break;
                }
        	}
        }
	}
}
