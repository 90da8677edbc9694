/*
 * Tracks which of six body slots are filled and lets the player fill them from the held inventory
 * item. PlaceHeldObject checks the item with CanPartBePlaced and picks the left or right renderer
 * with GetModelRenderer before ValidateMember marks the slot. It then raises OnPlaceBodyPart and,
 * once every slot is set, OnFinish. With needStructure on, parts must go in order: both legs, then
 * the torso, then the arms and head.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BodyConstructor : MonoBehaviour {

    /// <summary>
    /// Values double as partPresent indices: Leg is 4, so Arm owns slots 2 and 3 and Leg owns 4 and
    /// 5, giving six slots.
    /// </summary>
    public enum BodyParts {
        Head,
        Torso,
        Arm,
        Leg = 4
    } //Size of 2, by the max quantity

    private bool hasHead {
        get { return partPresent[(int) BodyParts.Head]; }
    }
    private bool hasTorso {
        get { return partPresent[(int) BodyParts.Torso]; }
    }
    /// <summary>
    /// Paired parts use the base index for the left side and the next index for the right.
    /// </summary>
    private bool hasLeftArm {
        get { return partPresent[(int) BodyParts.Arm]; }
    }
    private bool hasRightArm {
        get { return partPresent[(int) BodyParts.Arm + 1]; }
    }
    private bool hasLeftLeg {
        get { return partPresent[(int) BodyParts.Leg]; }
    }
    private bool hasRightLeg {
        get { return partPresent[(int) BodyParts.Leg + 1]; }
    }

    public bool needStructure = true;

    public Inventory playerInventory;

    // Separate graphics of the body
    public SpriteRenderer Head;
    public SpriteRenderer HeadShadow;

    public SpriteRenderer Torso;
    public SpriteRenderer TorsoShadow;

    public SpriteRenderer LeftArm;
    public SpriteRenderer LeftArmShadow;

    public SpriteRenderer RightArm;
    public SpriteRenderer RightArmShadow;

    public SpriteRenderer LeftLeg;
    public SpriteRenderer LeftLegShadow;

    public SpriteRenderer RightLeg;
    public SpriteRenderer RightLegShadow;

    /// <summary>
    /// Indexed by BodyParts values, plus one for the right arm or leg; Awake replaces it with six
    /// false entries, so Inspector values are discarded.
    /// </summary>
    public bool[] partPresent;

    public UnityEvent OnPlaceBodyPart;
    public UnityEvent OnFailPlace;
    public UnityEvent OnFinish;

    private void Awake() {
        partPresent = new bool[6];
        for (int i = 0; i < partPresent.Length; i++) {
            partPresent[i] = false;
        }
    }

    //Cheat only
    void Update() {
        // Releasing the key raises OnFinish whatever slots are filled.
        if (Input.GetKeyUp(KeyCode.Space)) {
            OnFinish.Invoke();
        }
    }

    /// <summary>
    /// Check if the object in the player's hand is a valid object,
    /// that could be placed on the body
    /// </summary>
    /// <returns>True if a valid object is in the player's hand</returns>
    public bool IsHeldItemValid() {
        Item item = playerInventory.GetItem();

        if (item == null)
            return false;

        // The held item qualifies only while its current state is named BodyPart.
        if (item.currentState.name != "BodyPart")
            return false;

        BodyPart part = item.GetComponent<BodyPart>();

        if (part == null)
            return false;

        // Passes the BodyPart where a BodyParts value is expected, through BodyPart's implicit
        // conversion.
        return CanPartBePlaced(part);
    }

    /// <summary>
    /// Make the player place an object on the body, 
    /// Removing it from his hand
    /// </summary>
    public void PlaceHeldObject() {
        Item item = playerInventory.GetItem();

        BodyPart bodyPart = item.GetComponent<BodyPart>();
        if (bodyPart == null) {
            Debug.LogError("Please add a 'BodyPart' component",item.gameObject);
        }

        // A rejected part stays in the player's hand, and only OnFailPlace is raised.
        if (!CanPartBePlaced(bodyPart)) {
            OnFailPlace.Invoke();
            return;
        }

        // The held object is removed and hidden, and the figure's renderer shows its sprite
        // instead.
        playerInventory.Remove();

        item.Throw(Vector3.zero);
        item.Deactivate();
        item.gameObject.SetActive(false);

        // Must run before ValidateMember: for the first arm hasLeftArm is still false, so LeftArm
        // is chosen, while marking first would send it to RightArm.
        SpriteRenderer partModelSpriteRenderer = GetModelRenderer(bodyPart);
        partModelSpriteRenderer.sprite = bodyPart.image;
        partModelSpriteRenderer.enabled = true;

        SpriteRenderer partModelShadowRenderer = GetModelShadowRenderer(bodyPart);

        // Shadow renderers are optional, and a missing one is skipped.
        if (partModelShadowRenderer != null) {
            partModelShadowRenderer.sprite = bodyPart.image;
            partModelShadowRenderer.enabled = true;
        }

        ValidateMember(bodyPart.part);

        OnPlaceBodyPart.Invoke();

        // Finishes only when all six slots are true: two legs, torso, two arms and head.
        bool finish = true;
        for (int i = 0; i < partPresent.Length; i++) {
            if (!partPresent[i])
                finish = false;
        }

        if (finish) {
            OnFinish.Invoke();
        }
    }

    /// <summary>
    /// State if a body part could be placed on the body,
    /// Checking if there is no missing part that has to be place before it
    /// </summary>
    /// <param name="partType">The part that the player is trying to place</param>
    /// <returns>true if the part is allowed to be placed</returns>
    public bool CanPartBePlaced(BodyParts partType) {

        // With needStructure off, every part is accepted, even one whose slots are already full.
        if (!needStructure)
            return true;

        switch (partType) {
            case BodyParts.Head:
                return !hasHead && hasTorso;

            case BodyParts.Torso:
                // The torso needs both legs first, and the arms and head then need the torso.
                return !hasTorso && hasLeftLeg && hasRightLeg;

            case BodyParts.Arm:
                // Allowed while at least one arm slot is empty.
                return hasTorso && (!hasLeftArm || !hasRightArm);

            case BodyParts.Leg:
                return !hasLeftLeg || !hasRightLeg;

            default:
                Debug.LogError("Body part not supported yet, please add it in the code", gameObject);
                return false;
        }
    }

    public SpriteRenderer GetModelRenderer(BodyParts partType) {
        switch (partType) {
            case BodyParts.Head:
                return Head;

            case BodyParts.Torso:
                return Torso;

            case BodyParts.Arm:
                // Paired parts fill the left side first, and once the left slot is set the right
                // renderer is returned.
                return (hasLeftArm) ? RightArm : LeftArm;

            case BodyParts.Leg:
                return (hasLeftLeg) ? RightLeg : LeftLeg;

            default:
                return null;
        }
    }

    public SpriteRenderer GetModelShadowRenderer(BodyParts partType) {
        switch (partType) {
            case BodyParts.Head:
                return HeadShadow;

            case BodyParts.Torso:
                return TorsoShadow;

            case BodyParts.Arm:
                return (hasLeftArm) ? RightArmShadow : LeftArmShadow;

            case BodyParts.Leg:
                return (hasLeftLeg) ? RightLegShadow : LeftLegShadow;

            default:
                return null;
        }
    }

    /// <summary>
    /// Tell the BodyConstructor that a given part have been place on the body
    /// </summary>
    /// <param name="partType">The part that has been place</param>
    public void ValidateMember(BodyParts partType) {
        switch (partType) {
            case BodyParts.Head:
                partPresent[(int) partType] = true;
                break;

            case BodyParts.Torso:
                partPresent[(int) partType] = true;
                break;

            case BodyParts.Arm:
                // The first arm sets index 2 and the second sets 3, and legs likewise set 4 then
                // 5.
                if (partPresent[(int) partType]) {
                    partPresent[(int) partType + 1] = true;
                } else {
                    partPresent[(int) partType] = true;
                }
                break;

            case BodyParts.Leg:
                if (partPresent[(int) partType]) {
                    partPresent[(int) partType + 1] = true;
                } else {
                    partPresent[(int) partType] = true;
                }
                break;

            default:
                break;
        }
    }

    public void CheatFinish() {
        // Shows every renderer with whatever sprite it already holds, leaving partPresent
        // unchanged.
        Head.enabled = true;
        HeadShadow.enabled = true;
        Torso.enabled = true;
        TorsoShadow.enabled = true;
        LeftArm.enabled = true;
        LeftArmShadow.enabled = true;
        RightArm.enabled = true;
        RightArmShadow.enabled = true;
        LeftLeg.enabled = true;
        LeftLegShadow.enabled = true;
        RightLeg.enabled = true;
        RightLegShadow.enabled = true;

        OnFinish.Invoke();
    }
}
