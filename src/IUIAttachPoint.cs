/*
 * Supplies the GameObjects that popups, screens and a screen darkener are attached under.
 */
using UnityEngine;

public interface IUIAttachPoint
{
	GameObject GetPopupAttachPoint();
	GameObject GetScreenAttachPoint();
	GameObject GetScreenDarkenerAttachPoint();
}
