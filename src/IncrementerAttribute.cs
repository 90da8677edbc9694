/*
 * Marker attribute with no data; its behavior lies entirely in whatever drawer handles it.
 */
using UnityEngine;

public class IncrementerAttribute : PropertyAttribute
{
}
