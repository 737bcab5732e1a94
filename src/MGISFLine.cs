/*
 * Holds two serialized local-space points and returns each in world space via this object's
 * transform.
 */
using CalmeNo;
using UnityEngine;

public class MGISFLine : MonoBehaviour
{
    [SerializeField] Vector3 m_a;
    [SerializeField] Vector3 m_b;

    public Vector3 GetA()
    {
        return transform.TransformPoint(m_a);
    }

    public Vector3 GetB()
    {
        return transform.TransformPoint(m_b);
    }

}
