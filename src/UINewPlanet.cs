/*
 * Popup that remembers the given planet and sets its icon before opening.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewPlanet : UIMenu
{
	[SerializeField]
	Image planetIcon;

	PlanetDef planet;

	public void Show(PlanetDef planet)
	{
		this.planet = planet;
		planetIcon.sprite = planet.icon;
        Show();
    }
}
