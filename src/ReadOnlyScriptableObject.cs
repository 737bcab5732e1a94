/*
 * Empty ScriptableObject subclass that adds no members of its own.
 */
using UnityEngine;

public class ReadOnlyScriptableObject : ScriptableObject
{
}
