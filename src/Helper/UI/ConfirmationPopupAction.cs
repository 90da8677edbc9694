/*
 * Menu action that shows a validation popup with a hard-coded message looked up by key, then fires
 * onValidation or onCancel depending on the answer.
 */
using Helper.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace Helper.UI
{
    public class ConfirmationPopupAction : MenuAction
    {
        public string hardCodedMessageType;
        public UnityEvent onValidation;
        public UnityEvent onCancel;
        
        public override void Execute()
        {
            base.Execute();
            Popup.instance.Activate(HardCodedMessages.GetMessage(hardCodedMessageType), Popup.Type.ValidationBox, OnResponse);
        }

        /// <summary>
        /// Exactly one of the two events fires per answer received.
        /// </summary>
        private void OnResponse(bool value)
        {
            if(value)
            {
                onValidation.Invoke();
            }
            else
            {
                onCancel.Invoke();
            }
        }
    }
}
