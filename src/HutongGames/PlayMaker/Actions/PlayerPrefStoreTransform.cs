/*
 * Saves each listed Transform's world position, world rotation quaternion and local scale as one
 * PlayerPrefs string per key. keys and variables are paired by index, and
 * PlayerPrefRestoreTransform reads the strings back.
 */
#pragma warning disable 1591

using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions {

[ActionCategory ("PlayerPrefs")]
[Tooltip("Store a transform position, rotation and scale to be used later")]
  public class PlayerPrefStoreTransform : FsmStateAction
{
  [CompoundArray("Count", "Key", "Variable")]
  [Tooltip("Case sensitive key.")]
  public FsmString[] keys;

  [UIHint(UIHint.Variable)]
  [ObjectType(typeof(Transform))]
  public FsmObject[] variables;

  public override void Reset()
  {
    keys = new FsmString[1];
    variables = new FsmObject[1];
  }

  public override void OnEnter()
  {
    for (int i = 0; i < keys.Length; i++)
    {
      Transform t = variables[i].Value as Transform;
      // The layout is the Tr marker, then x;y;z, then x;y;z;w, then x;y;z, joined by degree signs.
      // A Transform at 1,2,3 with no rotation and unit scale gives "Tr°1;2;3°0;0;0;1°1;1;1".
      string data = 
        "Tr°" +
        t.position.x + ";" +
        t.position.y + ";" +
        t.position.z + "°" +
        t.rotation.x + ";" +
        t.rotation.y + ";" +
        t.rotation.z + ";" +
        t.rotation.w + "°" +
        t.localScale.x + ";" +
        t.localScale.y + ";" +
        t.localScale.z;
        PlayerPrefs.SetString(keys[i].Value, data);
    }
    Finish();
  }
}

}
