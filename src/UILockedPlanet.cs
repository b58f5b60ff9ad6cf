/*
 * Popup showing a locked planet's icon and its unlock condition value in a counter, filled before
 * opening.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine.UI;

public class UILockedPlanet : UIMenu
{
	[SerializeField]
	Image planetIcon;
	[SerializeField]
	UIIncrementableCounter targetsCounter;

	public void Show(PlanetDef planet)
	{
		planetIcon.sprite = planet.icon;
		targetsCounter.Init((int)planet.unlockCondition.value);
        Show();
    }
}
