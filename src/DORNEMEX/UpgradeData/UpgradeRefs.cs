/*
 * Editor-created asset holding the two sprites shown for an upgrade's unavailable and available
 * states; they are set in the inspector and exposed read-only.
 */
using UnityEngine;

namespace DORNEMEX.UpgradeData
{
    [CreateAssetMenu(fileName = "New Upgrade Refs.asset", menuName = "DORNEMEX/Upgrade Info Refs")]
    public class UpgradeRefs : ScriptableObject
    {
        [SerializeField]
        Sprite _unavailableImage;
        public Sprite unavailableImage { get { return _unavailableImage; } }

        [SerializeField]
        Sprite _availableImage;
        public Sprite availableImage { get { return _availableImage; } }
    }
}
