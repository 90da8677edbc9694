/*
 * Makes the lb_Bird returned by GetNearestComponent flee, calling Flee again every frame while the
 * object tagged "Player" is within distance; that object must exist at Awake.
 */
using UnityEngine;

public class CustomScareBird : MonoBehaviour
{
    private Transform player;
    private lb_Bird bird;

    public float distance = 0.5f;

    private void Awake ()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        bird = transform.GetNearestComponent<lb_Bird>();
    }

    private void Update()
    {
        if(Vector3.Distance(transform.position, player.position) <= distance)
        {
            bird.Flee();
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawSphere(transform.position, distance);
    }
}
