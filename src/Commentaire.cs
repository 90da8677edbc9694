/*
 * Unity component that holds a multi-line text note, editable in the inspector.
 */
using UnityEngine;

public class Commentaire : MonoBehaviour
{
    [TextArea(5, 20)]
    public string comment;
}
