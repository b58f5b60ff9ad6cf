/*
 * Covers the screen while a planet loads: it appears on onPlanetStartLoading with the loading
 * planet's icon and hides on onPlanetLoaded. While it is visible, Update stretches the gauge's
 * right anchor and drives the animator's state parameter with LoadingRatio.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadingScreen : MonoBehaviour
{
	[SerializeField]
	AppController app;
	[SerializeField]
	GameObject screenCont;
	[SerializeField]
	RectTransform gauge;
	[SerializeField]
	Animator animator;
	[SerializeField]
	Image targetPlanet;

	public void Awake()
	{
		app.onPlanetStartLoading.AddListener(OnStartLoading);
		app.onPlanetLoaded.AddListener(OnEndLoading);
	}

	private void OnStartLoading()
	{
		targetPlanet.sprite = app.LoadingPlanet.icon;
        screenCont.gameObject.SetActive(true);
        screenCont.transform.GetChild(0).gameObject.SetActive(false);

	}

	private void OnEndLoading()
	{
		screenCont.gameObject.SetActive(false);
	}

	public void Update()
	{
		if (screenCont.activeSelf)
		{
			gauge.anchorMax = new Vector2(app.LoadingRatio, gauge.anchorMax.y);
			animator.SetFloat("state", app.LoadingRatio);
		}
	}
}
