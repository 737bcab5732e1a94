/*
 * Declares a character handle that plays, shows, hides, exposes its GameObject and reports
 * IsStarDriver.
 */
using UnityEngine;

namespace DORNEMEX.CharacterManager
{
    public interface ICharacterInstance
    {
        void Play();
        void Hide();
        void Show();
        GameObject GetGameObject();
        bool IsStarDriver();
    }
}
