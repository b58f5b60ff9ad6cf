/*
 * Drives one planet-travel button from its Setup call. It records the target planet and sets both
 * icons. It replaces any earlier click listener, so repeated refreshes don't stack handlers. It
 * flags the locked animation, shows the notification only for an unlocked new planet, and marks
 * the button when the target is the current planet.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlanetButton : MonoBehaviour
{
	[SerializeField]
	Button button;
	[SerializeField]
	Image currentPlanetIcon;
	[SerializeField]
	Image targetPlanetIcon;
	[SerializeField]
	Animator anim;
	[SerializeField]
	GameObject notif;
    [SerializeField]
    GameObject current;

    public PlanetDef Planet { get; private set; }

	public void Setup(PlanetDef currentPlanet, PlanetDef targetPlanet, bool unlocked, bool isNew, UnityEngine.Events.UnityAction onClick)
	{
		Planet = targetPlanet;

		currentPlanetIcon.sprite = currentPlanet.smallIcon;
		targetPlanetIcon.sprite = targetPlanet.smallIcon;

		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(onClick);
		anim.SetBool("locked", !unlocked);
		notif.SetActive(unlocked && isNew);
        current.SetActive(currentPlanet == targetPlanet);

    }
}
