/*
 * Fixes the garage option value type to float and adds nothing else.
 */
using UnityEngine;

public abstract class AFloatGarageOptionController : AGarageOptionController<float>
{

}
