/*
 * Popup for a newly unlocked planet. Show(planet) sets the icon and records that the popup was
 * seen before showing it. Go loads that planet and hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnlockedPlanet : UIMenu
{
	[SerializeField]
	private Image planetIcon;
    private PlanetDef planet;

	public void Show(PlanetDef planet)
	{
        this.planet = planet;
		planetIcon.sprite = planet.icon;
        appController.SetPlanetUnlockedPopupSeen(planet);
        Show();
	}

    public void Go()
    {
        Debug.LogError("eeeeeeee");
        appController.LoadPlanet(planet);//加载玩家解锁行星
        Hide();
	}
}
