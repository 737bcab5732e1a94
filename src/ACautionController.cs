/*
 * Holds an inspector-assigned root GameObject for subclasses and adds no behaviour itself.
 */
using UnityEngine;

public class ACautionController : MonoBehaviour
{
    [SerializeField]
    protected GameObject root;

}
