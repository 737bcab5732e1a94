using UnityEngine;

/// <summary>
/// Garage option whose stored value is an int.
/// </summary>
public abstract class AIntGarageOptionController : AGarageOptionController<int>
{
    
}
