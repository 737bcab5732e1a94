using UnityEngine;

/// <summary>
/// Pitting option whose value is an int.
/// </summary>
public abstract class AIntPittingOptionController : APittingOptionController<int>
{
}
