/*
 * Fixes the pitting option value type to float and adds nothing else.
 */
using UnityEngine;

public abstract class AFloatPittingOptionController : APittingOptionController<float>
{
    
}
