/*
 * Secondary slot asset holding a slot, a multiplier and the fans required, each set in the editor
 * and exposed read-only through ISecondarySlotInfo.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;



[Serializable]
[CreateAssetMenu( fileName = "New Secondary Slot.asset", menuName = "DORNEMEX/Secondary Slot" )]
public class SecondarySlotInfo : ScriptableObject, ISecondarySlotInfo {   
    [SerializeField] private SecondarySlot m_slot;
    /// <summary>
    /// Stored as entered in the editor; nothing here limits its range.
    /// </summary>
    [SerializeField] private float m_multiplier;
    [SerializeField] private int m_fans_required;

    public SecondarySlot slot {
        get {
            return m_slot;
        }
    }

    public float multiplier {
        get {
            return m_multiplier;
        }
    }

    public int fansRequired {
        get {
            return m_fans_required;
        }
    }
}
