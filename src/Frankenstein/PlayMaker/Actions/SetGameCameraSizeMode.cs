/*
 * PlayMaker action that switches the scene's GameCamera to a sizing mode and can animate the
 * camera's size attenuation along a curve. OnEnter finds and caches the camera, sets the starting
 * attenuation and applies the mode. The action then finishes at once unless a curve with two or
 * more keys needs OnUpdate to play it over time seconds.
 */
namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;

    public class SetGameCameraSizeMode : FsmStateAction
    {
        public GameCamera.SizeMode mode;
        public FsmBool overrideAttenuation;
        public FsmAnimationCurve sizeAttenuation;
        public FsmFloat time;
        public FsmFloat minValue;
        public FsmFloat maxValue;
        private Keyframe[] curveKeys;
        private float timer;

        //Manual
        public FsmFloat sizeValue;

        //KeepObjectsVisible
        [ObjectType(typeof(Transform))]
        public FsmObject[] objects;
        public FsmFloat additionalSize;
        public FsmFloat minSize;
        public FsmFloat maxSize;

        GameCamera m_cam;

        public override void OnEnter()
        {
            base.OnEnter();

            if (m_cam == null) m_cam = GameObject.FindObjectOfType<GameCamera>();

            if(overrideAttenuation.Value)
            {
                timer = 0;
                curveKeys = sizeAttenuation.curve.keys;
                // A one-key curve is used as a constant; otherwise the curve at 0 gives the start
                // value. Either value is passed to Remap with the range 0 to 1 and minValue to
                // maxValue.
                if (curveKeys.Length == 1) m_cam.sizeAttunation = MathsExtentions.Remap(curveKeys[0].value, 0, 1, minValue.Value, maxValue.Value);
                else m_cam.sizeAttunation = MathsExtentions.Remap(sizeAttenuation.curve.Evaluate(0), 0, 1, minValue.Value, maxValue.Value);
            }

            switch (mode)
            {
                case GameCamera.SizeMode.Manual:
                    m_cam.SetSizeMode(mode, sizeValue.Value);
                    break;

                case GameCamera.SizeMode.KeepObjectsVisible:

                    Transform[] tabObjects = new Transform[objects.Length];

                    // An object that is not a Transform leaves a null slot in the array.
                    for (int i = 0; i < tabObjects.Length; i++)
                        tabObjects[i] = objects[i].Value as Transform;

                    m_cam.SetSizeMode(mode, tabObjects, additionalSize.Value, minSize.Value, maxSize.Value);

                    break;
            }

            // The || order matters: curveKeys is read only when overrideAttenuation is set, since
            // only then was it filled on this entry.
            if (!overrideAttenuation.Value || (curveKeys.Length<2)) Finish();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            timer += Time.deltaTime;

            // Curve time is normalised: with time 2, one second in evaluates the curve at 0.5.
            m_cam.sizeAttunation = MathsExtentions.Remap(sizeAttenuation.curve.Evaluate(timer / time.Value), 0, 1, minValue.Value, maxValue.Value);

            if (timer >= time.Value) Finish();
        }
    }
}
