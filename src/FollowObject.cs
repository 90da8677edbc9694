/*
 * Makes this object track a target transform in LateUpdate, after the target has moved that frame.
 * Selected world axes copy the target's position, then an offset in the target's local axes is
 * added. Selected Euler angles copy the target's angles plus an offset. When lerpSpeed is zero or
 * less the result is applied directly; otherwise it is approached by a fraction each frame.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
    public Transform objectToFollow;

    public bool followRotationX = false;
    public bool followRotationY = false;
    public bool followRotationZ = false;

    public Vector3 offsetPosition = new Vector3();
    public Vector3 offsetRotation = new Vector3();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void LateUpdate()
    {
        Follow();
    }

    public bool followXAxis = true;
    public bool followYAxis = true;
    public bool followZAxis = true;
    public void Follow()
    {
        if (objectToFollow == null)
            return;

        Vector3 pos = transform.position;
        if (followXAxis)
            pos.x = objectToFollow.position.x;
        if (followYAxis)
            pos.y = objectToFollow.position.y;
        if (followZAxis)
            pos.z = objectToFollow.position.z;

        // The offset is added even on axes that are not followed; offsetPosition.y of 1 moves the
        // object one unit along the target's up.
        pos += objectToFollow.right * (offsetPosition.x);
        pos += (objectToFollow.up * offsetPosition.y);
        pos += (objectToFollow.forward * offsetPosition.z);

        Vector3 rotA = objectToFollow.rotation.eulerAngles;
        Vector3 rot = transform.rotation.eulerAngles;

        if (followRotationX)
            rot.x = rotA.x + offsetRotation.x;
        if (followRotationY)
            rot.y = rotA.y + offsetRotation.y;
        if (followRotationZ)
            rot.z = rotA.z + offsetRotation.z;

        // The default of -1 snaps. With 10 and a 0.02 s frame, each frame covers 20% of the
        // remaining gap.
        if (lerpSpeed <= 0)
        {
            transform.position = pos;
            transform.rotation = Quaternion.Euler(rot);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * lerpSpeed);
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(rot), Time.deltaTime * lerpSpeed);
        }
    }

    public void SetTarget(Transform newTarget)
    {
        objectToFollow = newTarget;
    }

    public void RemoveTarget()
    {
        objectToFollow = null;
    }

    public float lerpSpeed = -1;
}
