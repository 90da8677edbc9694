/*
 * Stores a random point inside a horizontal disc of areaRadius around areaCenter, keeping the
 * center's height.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory (ActionCategory.Math)]
    public class RandomVector3Area : FsmStateAction
    {
        public FsmVector3 areaCenter;
        public FsmFloat areaRadius;

        [UIHint (UIHint.Variable)]
        public FsmVector3 storeResult;

        public override void Reset()
        {
          storeResult = null;
          areaCenter = null;
          areaRadius = 1f;
        }

        public override void OnEnter()
        {
          Vector2 circleCoord = UnityEngine.Random.insideUnitCircle * areaRadius.Value;
          // Center 0,1,0 with radius 2 and a circle sample of 0.5,-0.25 gives the offset 1,-0.5,
          // stored as 1,1,-0.5.
          storeResult.Value = areaCenter.Value + new Vector3(circleCoord.x, 0, circleCoord.y);
          Finish();
        }
    }
}
