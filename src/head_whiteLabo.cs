/*
 * Drives a fog-reveal puzzle. While the left mouse button is held, a ray against layer 8 moves the
 * reveal object to the hit point, and after the first hit the head focus eases toward it. The
 * reveal group's distance bonus applies only for 0.1 s after that first hit. RevealFogEvent counts
 * fogs down and signals the PlayMaker end state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class head_whiteLabo : MonoBehaviour
{
	public RevealGroup_WhiteLabo revealGroup;
	public Transform headFocus;
	public GameObject goReveal;
	public float distanceBonusFirstClick;

    private bool clickDone = false;
    private float nbrFogsStart;

    public float nbrOfFogs;
    public PlayMakerFSM End;

	Rect m_worldBounds;
	public Rect m_revealPositionBounds;
	[Range(0f, 1f)]
	public float m_remainingFogThreshold = 0.25f;
	public float m_revealMoveSpeed = 1.0f;

	void Start()
	{
        revealGroup.overridePlayer = goReveal.transform;
        revealGroup.distanceBonus = distanceBonusFirstClick;
        nbrFogsStart = nbrOfFogs;
        m_worldBounds.min = transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(m_revealPositionBounds.xMin, 0f, m_revealPositionBounds.yMin));
        m_worldBounds.max = transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(m_revealPositionBounds.xMax, 0f, m_revealPositionBounds.yMax));
    }


	void Update()
	{
        if(clickDone)
            headFocus.position = Vector3.Lerp(headFocus.position, goReveal.transform.position, Time.deltaTime * 1.5f);

        if (!Input.GetMouseButton(0))
            return;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast (ray, out RaycastHit hit, 10000f, 1 << 8))
        {
            goReveal.transform.position = hit.point;
            
             if (!clickDone)
            {
                StartCoroutine(SetDistanceBonus());
                clickDone = true;
            }
        }

	
    }

    public void RevealFogEvent()
    {
        nbrOfFogs--;
        // Fires while the remaining share is below the threshold. For example, with 20 fogs and
        // 0.25 it first fires at 4 left (0.2), and again on every later call.
        if(nbrOfFogs / nbrFogsStart < m_remainingFogThreshold)
            End.SendEvent("Activate");
    }

    IEnumerator SetDistanceBonus()
    {
        yield return new WaitForSeconds(0.1f);
        revealGroup.distanceBonus = 0f;
    }
}
