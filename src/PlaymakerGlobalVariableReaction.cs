/*
 * Writes a global PlayMaker variable, found by name, according to its runtime type. Strings and
 * bools are assigned directly. Ints and floats follow `op`: 0 assigns, 1 adds and 2 subtracts.
 * Only the field matching the variable's type is read.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class PlaymakerGlobalVariableReaction : Reaction
{
    public string variableName;
    public string stringValue;
    public int op;
    public int intValue;
    public float floatValue;
    public bool boolValue;

    protected override void ImmediateReaction(Interactor interactor)
    {
        // If no variable has this name, none of the type checks below match and nothing is
        // written.
        NamedVariable targetVariable = FsmVariables.GlobalVariables.GetVariable(variableName);

        if (targetVariable is FsmString)
        {
            ((FsmString)targetVariable).Value = stringValue;
        }
        else if (targetVariable is FsmInt)
        {
            // Any `op` other than 0, 1 or 2 leaves the int unchanged. For example, with op 2 and
            // an intValue of 3, a value of 10 becomes 7.
            switch (op)
            {
                case 0:
                    ((FsmInt)targetVariable).Value = intValue;
                    break;

                case 1:
                    ((FsmInt)targetVariable).Value += intValue;
                    break;

                case 2:
                    ((FsmInt)targetVariable).Value -= intValue;
                    break;
            }
        }
        else if (targetVariable is FsmFloat)
        {
            // The same op mapping applies to floats, using floatValue.
            switch (op)
            {
                case 0:
                    ((FsmFloat)targetVariable).Value = floatValue;
                    break;

                case 1:
                    ((FsmFloat)targetVariable).Value += floatValue;
                    break;

                case 2:
                    ((FsmFloat)targetVariable).Value -= floatValue;
                    break;
            }
        }
        else if (targetVariable is FsmBool)
        {
            ((FsmBool)targetVariable).Value = boolValue;
        }
    }
}
