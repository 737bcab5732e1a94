/*
 * Secondary sponsor level asset that pairs serialized sponsor entries with the fan count needed,
 * both exposed read-only through ISecondarySponsorLevel.
 */
using System;
using UnityEngine;

namespace DORNEMEX
{

    [Serializable]
    [CreateAssetMenu( fileName = "New Sponsor Level.asset", menuName = "DORNEMEX/Secondary Sponsor Level" )]
    public class SecondarySponsorLevel : ScriptableObject, ISecondarySponsorLevel {
        [SerializeField] private SecondarySponsorInfo[] m_sponsors;
        [SerializeField] private int m_fans_required;

        /// <summary>
        /// Each read builds a new array of interface references, so callers cannot replace entries
        /// in the serialized array; an empty serialized array yields an empty result.
        /// </summary>
        public ISecondarySponsorInfo[] sponsors {
            get {
                var result = new System.Collections.Generic.List<ISecondarySponsorInfo>();
                foreach (SecondarySponsorInfo info in m_sponsors) 
                {
                    result.Add(info);
                }
                return result.ToArray();
            }
        }

        public int fansRequired {
            get {
                return m_fans_required;
            }
        }
    }
}
