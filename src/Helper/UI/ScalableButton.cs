/*
 * Shrinks its object while pressed, through a Scale animation component that Awake adds and
 * configures with a 0.1 second duration, a curve and the target scale. Pointer down plays the
 * animation, pointer up or exit rewinds it, and disabling resets its progress. Each override calls
 * the EventTrigger base first so entries set up in the inspector still fire.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Helper.Animation;

namespace Helper.UI
{
    ///<summary>
    /// Change the scale of a button when hiting it 
    ///</summary>
    public class ScalableButton : EventTrigger
    {
        //==================================================================================================================================
        // 	[Variables]
        //==================================================================================================================================
        ///<summary>
        /// the animation to play on hit
        ///</summary>
        Scale m_animation;
        ///<summary>
        /// the scalar you want 
        ///</summary>
        public Vector3 target = new Vector3(0.9f, 0.9f, 1.0f);

        //==================================================================================================================================
        // 	[Functions]
        //==================================================================================================================================
        void Awake()
        {
            // A new Scale is added on each Awake. target is read only here as a copied value, so
            // changing it later does not affect the configured animation.
            m_animation = gameObject.AddComponent<Scale>();
            // Settings reach Initialize through string keys.
            System.Collections.Hashtable hash = new System.Collections.Hashtable();
            hash.Add("Duration", 0.1f);
            hash.Add("Curve", CreateLinearCurve());
            hash.Add("Target", target);
            m_animation.Initialize(hash);
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        void OnDisable()
        {
            // Pointer up or exit may not arrive once the object is disabled, so the animation's
            // progress is reset here.
            m_animation.ResetProgress(false);
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            m_animation.Play();
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            m_animation.Rewind();
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            // Exit rewinds too, so dragging off the button undoes the press animation without
            // waiting for a release.
            m_animation.Rewind();
        }
        //----------------------------------------------------------------------------------------------------------------------------------

        public AnimationCurve CreateLinearCurve()
        {
            // tan(π/3) is about 1.732. The curve leaves 0 with that slope and reaches 1 flat, so
            // the change is fastest at the start and eases into the target.
            float tangent = Mathf.Tan(Mathf.PI / 3.0f);
            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0, 0, tangent, tangent));
            curve.AddKey(new Keyframe(1, 1, 0, 0));

            return curve;
        }
    }

}
