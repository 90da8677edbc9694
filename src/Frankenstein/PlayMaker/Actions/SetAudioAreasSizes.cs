/*
 * Resizes a set of AreaMarker radii to one target size over time seconds. With useActualSize, the
 * first marker's current radius becomes the target and all markers are set to zero a frame after
 * Awake. Entering the state then grows them back to that size.
 */
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Frankenstein.PlayMaker.Actions 
{
  public class SetAudioAreasSizes : FsmStateAction
  {
    public AreaMarker[] markers = new AreaMarker[1];
    public bool useActualSize;
    public FsmFloat targetSize;
    private float _targetSize;
    public FsmFloat time;

    public override void Awake()
    {
      base.Awake();

      if (useActualSize)
      {
        // When useActualSize is set, markers must hold at least one entry.
        _targetSize = markers[0].radius;
        StartCoroutine(Start());
      } else
      {
        _targetSize = targetSize.Value;
      }
    }

    System.Collections.IEnumerator Start()
    {
      // Waiting one frame lets the radius be read above before every marker is collapsed to zero.
      yield return null;
      for (int i = 0; i < markers.Length; i++)
      {
        markers[i].radius = 0f;
      }
    }

    public override void OnEnter()
    {
      base.OnEnter();
      for (int i = 0; i < markers.Length; i++)
      {
        markers[i].SetSize(_targetSize, time.Value);
      }
      Finish();
    }
  }
}
