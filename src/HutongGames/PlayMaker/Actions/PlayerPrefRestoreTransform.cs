/*
 * Restores the world position, rotation and local scale of each listed Transform from the
 * PlayerPrefs string under its paired key. It reads the layout written by
 * PlayerPrefStoreTransform, then deletes all listed keys.
 */
#pragma warning disable 1591

using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions {

[ActionCategory ("PlayerPrefs")]
[Tooltip("Store a transform position, rotation and scale to be used later")]
  public class PlayerPrefRestoreTransform : FsmStateAction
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
      if (string.IsNullOrEmpty(keys[i].Value) || !PlayerPrefs.HasKey(keys[i].Value))
        continue;

      string data = PlayerPrefs.GetString(keys[i].Value);
      // Splitting on the degree sign gives the marker, then the position, rotation and scale
      // fields. For example, "Tr°0;5;0°0;0;0;1°2;2;2" yields position 0,5,0, quaternion 0,0,0,1
      // and scale 2,2,2.
      if (!data.StartsWith("Tr°"))
      {
        Debug.LogError("Key " + keys[i].Value + " not in the good format");
        continue;
      }
      string[] splitted = data.Split('°');
      string[] pos = splitted[1].Split(';');
      string[] rot = splitted[2].Split(';');
      string[] sca = splitted[3].Split(';');

      t.position = new Vector3(
          float.Parse(pos[0]),
          float.Parse(pos[1]),
          float.Parse(pos[2]));
      t.rotation = new Quaternion(
          float.Parse(rot[0]),
          float.Parse(rot[1]),
          float.Parse(rot[2]),
          float.Parse(rot[3]));
      t.localScale = new Vector3(
          float.Parse(sca[0]),
          float.Parse(sca[1]),
          float.Parse(sca[2]));
    }
    // Every listed key is deleted, including skipped or malformed ones, so a stored transform can
    // be restored only once.
    for (int i = 0; i < keys.Length; i++)
    {
      PlayerPrefs.DeleteKey(keys[i].Value);
    }
    Finish();
  }
}

}
