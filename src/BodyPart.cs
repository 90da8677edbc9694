/*
 * Marks an item as one kind of body part with its placed sprite, and converts implicitly to that
 * BodyParts value.
 */
using UnityEngine;

public class BodyPart : MonoBehaviour {

    public BodyConstructor.BodyParts part;
    public Sprite image;

    public static implicit operator BodyConstructor.BodyParts(BodyPart Bpart) {
        return Bpart.part;
    }

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
