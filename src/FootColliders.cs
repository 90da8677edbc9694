/*
 * Breakable targets hit by a ball. A collision with a "Ball"-tagged body faster than
 * vitesseMinimum pops the target: its particles show and it hides. Events are then sent according
 * to how many targets in the shared static list have popped. Each instance clears the list in
 * Awake and adds itself in Start.
 */
using HutongGames.PlayMaker.Actions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class FootColliders : MonoBehaviour
{
    public float vitesseMinimum;
    public static List<FootColliders> colliders = new List<FootColliders>();
    public GameObject particules;

    [HideInInspector]
    public bool explosed = false;

    public PlayMakerFSM winLogic;
    public PlayMakerFSM logicTalk;

    public UnityEvent onPop;

    public void Awake()
    {
        colliders.Clear();
    }
    void Start()
    {
        colliders.Add(this);
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Ball" )
        {
            Rigidbody rb = col.gameObject.GetComponent<Rigidbody>();
            // Only the ball's speed is compared, not its direction; the ball must carry a
            // Rigidbody.
            if (rb.velocity.magnitude > vitesseMinimum) {
                Explosion();
            }
        }
    }

    void Explosion()
    {
        onPop.Invoke();

        // Particles are detached before this object is deactivated, so they stay visible.
        particules.transform.parent = null;
        particules.SetActive(true);
        gameObject.SetActive(false);

        explosed = true;

        List<FootColliders> explos = colliders.Where(x => x.explosed == true).ToList();
        

        // The popped count picks the events. The first and second pops also send a dialogue event,
        // the third sends only the win event, and later pops send nothing.
        switch (explos.Count)
        {
            case 1:
                logicTalk.SendEvent("Enfant_01");
                winLogic.SendEvent("Activate");
                break;

            case 2:
                logicTalk.SendEvent("Enfant_02");
                winLogic.SendEvent("Activate");
                break;

            case 3:
                winLogic.SendEvent("Activate");
                break;

                default:
                break;
        } 
    }

    /// <summary>
    /// Pops the target the same way but invokes neither onPop nor any FSM event.
    /// </summary>
    public void ExplosionAll()
    {

        particules.transform.parent = null;
        particules.SetActive(true);
        gameObject.SetActive(false);

        explosed = true;
    }

    IEnumerator DesableParticules()
    {
        yield return new WaitForSeconds(1);
        particules.SetActive(false);
    }
}
