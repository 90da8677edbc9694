/*
 * Attaches inventory items to the character's skeleton and uses hand IK for two-handed items.
 * OnEnable subscribes to the inventory's add and remove events and looks up the right-hand and
 * head bones. One-handed items are parented to the hand bone. Two-handed items are parented to the
 * head bone, with offsets derived from their two handles. OnAnimatorIK reapplies that pose on
 * every IK pass and pins both hands to the handles.
 */
using UnityEngine;

// Class to handle the item being placed in the character's hand
public class ItemHandler : MonoBehaviour
{
    private Transform hand;
    private Transform neck;

    public Inventory inventory;
    public Animator animator;

    /// <summary>
    /// Computed in OnAddTwoHanded and reapplied every IK pass, so one value is shared by all
    /// two-handed items.
    /// </summary>
    Vector3 objectOffsetPosition;
    public Vector3 objectRelativePosition = Vector3.zero;
    public Vector3 objectRelativeRotation = Vector3.zero;
    public Vector3 objectrotationOffset = Vector3.zero;
    public Vector3 handsRotation = Vector3.zero;

    void Reset()
    {
        inventory = transform.GetNearestComponent<Inventory>();
        animator = transform.GetNearestComponent<Animator>();
    }

    //Adding inventory bindings
    void OnEnable()
    {
        inventory.onAddItem += OnAddItem;
        inventory.onRemoveItem += OnRemoveItem;

        // Bones are resolved on enable, so the animator must have its avatar set by that point.
        hand = animator.GetBoneTransform(HumanBodyBones.RightHand);
        neck = animator.GetBoneTransform(HumanBodyBones.Head);
    }

    //Removing inventory bindings
    void OnDisable()
    {
        inventory.onAddItem -= OnAddItem;
        inventory.onRemoveItem -= OnRemoveItem;
    }

    public void OnAddItem(Item item)
    {
        if (item.twoHands)
        {
            OnAddTwoHanded(item);
            return;
        }

        item.Pick();
        item.transform.SetParent(hand);
        // Snaps the item to the hand bone's position. Its rotation is left as it was.
        item.transform.position = item.transform.parent.position;
    }

    public void OnAddTwoHanded(Item item)
    {
        item.Pick();
        item.transform.SetParent(neck);
        item.transform.Reset();
        item.transform.localPosition = objectRelativePosition;
        // The negated mean of the handles' local Euler angles. For example, handles at (0,20,0)
        // and (0,40,0) give (0,-30,0).
        objectrotationOffset = -1 * (item.leftHandle.transform.localEulerAngles + item.rightHandle.transform.localEulerAngles) / 2;
        Vector3 meanHandlePos = (item.rightHandle.position + item.leftHandle.position) / 2;
        // Measured after placing the item at objectRelativePosition. It is the gap between the
        // item origin and the midpoint of its handles, and is added to the local position.
        objectOffsetPosition = item.transform.position - meanHandlePos;
        item.transform.localPosition = objectRelativePosition + objectOffsetPosition;
        item.transform.localRotation = Quaternion.Euler(objectRelativeRotation + objectrotationOffset);
    }

    public void OnRemoveItem(Item item)
    {
        item.transform.SetParent(null);
        item.Drop();
    }

    void OnAnimatorIK()
    {
        if (inventory == null)
        {
            return;
        }
        if (inventory.m_items == null)
        {
            return;
        }
        if (inventory.m_items.Count == 0)
        {
            return;
        }
        // Only the first two-handed item found drives the IK, because the loop returns after it.
        for (int i = 0; i < inventory.m_items.Count; i++)
        {
            if (inventory.m_items[i].twoHands)
            {
                inventory.m_items[i].transform.localPosition = objectRelativePosition + objectOffsetPosition;
                inventory.m_items[i].transform.localRotation = Quaternion.Euler(objectRelativeRotation + objectrotationOffset);
                // Both hands use the same handsRotation offset on top of the item's rotation.
                Quaternion rightRotation = Quaternion.Euler(handsRotation.x, handsRotation.y, handsRotation.z);
                Quaternion leftRotation = Quaternion.Euler(handsRotation.x, handsRotation.y, handsRotation.z);
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1.0f);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1.0f);
                animator.SetIKPosition(AvatarIKGoal.RightHand, inventory.m_items[i].rightHandle.transform.position);
                animator.SetIKRotation(AvatarIKGoal.RightHand, inventory.m_items[i].transform.rotation * rightRotation);

                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1.0f);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1.0f);
                animator.SetIKPosition(AvatarIKGoal.LeftHand, inventory.m_items[i].leftHandle.transform.position);
                animator.SetIKRotation(AvatarIKGoal.LeftHand, inventory.m_items[i].transform.rotation * leftRotation);
                return;
            }
        }
        // Reached when the inventory holds only one-handed items. Zero weights give the hands back
        // to the animation.
        animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0.0f);
        animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0.0f);

        animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0.0f);
        animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0.0f);
    }

}
