/*
 * A garage list entry that only labels: arrow presses do nothing and its value is -1.
 */
using UnityEngine;

public class GarageSectionLabel : AIntGarageOptionController
{
    public override void Left(){}

    public override void Right(){}

    public override float GetValue()
    {
        return -1.0f;
    }

    public override void SetDefaultValue(){}
}
