/*
 * Rating prompt: showing it records the ask; Rate records acceptance, opens the rating page and
 * hides; No just hides.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit;

public class UIRate : UIMenu
{
	public override void Show()
	{
		base.Show();
		appController.RateAsked();
	}

	public void Rate()
	{
		appController.RateAccepted();
		UniqueInstance<RatingManager>.Instance.OpenRating();
		Hide();
	}

	public void No()
	{
		Hide();
	}
}
