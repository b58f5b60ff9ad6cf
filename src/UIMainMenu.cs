/*
 * Runs the main menu between games. Start subscribes refresh handlers to controller and core-game
 * events and builds one button per planet. Update polls every frame: it opens the idle-reward and
 * level-up popups when something is pending, toggles the tutorial hints, and sets the launch power
 * gauge and the new-skin marker. Show refreshes best score, level, version, upgrades and planet
 * buttons, then may open the unlocked-planet popup. The planet buttons and the switch button,
 * which targets the next planet in the list, all route clicks to TryOpenPlanet. It loads an
 * unlocked planet or shows the locked popup.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit;
using UnityEngine.Events;
using System.Collections.Generic;

public class UIMainMenu : UIMenu
{
	[SerializeField]
	TextWrapper score;
	[SerializeField]
	TextWrapper lastLevel;
	[SerializeField]
	TextWrapper version;
	[SerializeField]
	UIUpgradeButton powerUpgrade;
	[SerializeField]
	UIUpgradeButton liftUpgrade;
	[SerializeField]
	UIUpgradeButton blowUpgrade;
	[SerializeField]
	UIUpgradeButton idleUpgrade;
	[SerializeField]
	UIRewardsPopup rewardsPopup;
	[SerializeField]
	UILevelUpPopup levelUpPopup;
	[SerializeField]
	UIConfirmQuit quitPopup;
	[SerializeField]
	UISettings settings;
    [SerializeField]
    UISkins skins;

    [SerializeField]
    UIRate uiRate;
	[SerializeField]
	string idleRewardReasonTxt;
	[SerializeField]
	string levelUpMessage;
	[SerializeField]
	GameObject aimTuto;
	[SerializeField]
	GameObject launchTuto;
	[SerializeField]
	GameObject upgradeTuto;
	[SerializeField]
	RectTransform powerGauge;
	[SerializeField]
	GameObject newSkinNotif;
    [SerializeField]
    GameObject noAdButton;

    [SerializeField]
    GameObject restorePurchaseButton;

    // Change planet
    [SerializeField]
	UIPlanetButton switchPlanetButton;
	[SerializeField]
	UIPlanetButton planetButtonPrefab;
	[SerializeField]
	Transform planetButtonsCont;
	[SerializeField]
	UILockedPlanet lockedPlanetPopup;
	[SerializeField]
	UIUnlockedPlanet unlockedPlanetPopup;
	[SerializeField]
	UINewPlanet newPlanetPopup;

	// Rewards Event
	public UnityEvent onLevelUpShown;
	public UnityEvent onLevelUpDoubleClicked;
	public UnityEvent onIdleRewardShown;
	public UnityEvent onIdleRewardDoubleClicked;

    public static UIMainMenu instance;

    public bool sounds;

	private List<UIPlanetButton> planetButtons;

	private GameObject[] obj;

    public void Start()
    {
        sounds = false;
        instance = this;

		appController.onUpgradesChanged.AddListener(RefreshUpgrades);
		appController.onCurrenciesChanged.AddListener(OnCurrencyChanged);
		appController.onPlanetLoaded.AddListener(OnPlanetLoaded);
		// A level change reruns the whole Show refresh.
		appController.onLevelChanged.AddListener(Show);
		appController.coreGame.OnReachTarget.AddListener(OnReachedTarget);

		InitPlanetButtons();
        noAdButton.SetActive(false);

    }

	private void OnReachedTarget(TargetPos target)
	{
		// For TravelButton
		UpdatePlanetButton();
		RefreshPlanetsButtons();
	}	

	private void OnCurrencyChanged(string reason, long delta)
	{
		RefreshUpgrades();
	}

	public override void Show()
	{
		base.Show();
		UpdateBestScore();
		if (version != null)
		{
            version.text = VersionUtils.GetVersionData().GetVersionLongName();
        }

		if (lastLevel != null)
		{
			lastLevel.text = (appController.GetPlayerLevel() + 1).ToString();
		}

		RefreshUpgrades();

        // Each Show asks the ads controller singleton to show its banner.
        UniqueInstance<PPPAdsController>.Instance.ShowBanner();

		UpdatePlanetButton();
		RefreshPlanetsButtons();
		OpenUnlockedPlanetIfNeeded();
	}
    private void RefreshNoAd()
    {
        // The no-ad purchase counts as owned at one or more NO_AD items; the restore button needs
        // the same conditions as the no-ad button and is shown only on iPhone.
        bool got_noad = appController.savedDataController.SavedData.inventory.GetCount(SavedDataTUType.NO_AD) >= 1;
        noAdButton.SetActive(!got_noad && !UniqueInstance<PPPAdsController>.Instance.disableAds);
        restorePurchaseButton.SetActive(Application.platform == RuntimePlatform.IPhonePlayer && !got_noad && !UniqueInstance<PPPAdsController>.Instance.disableAds);
    }
    public void Update()
	{
		OpenIdlePopupIfNeeded();
		OpenLevelUpPopupIfNeeded();

		// The upgrade hint shows while power is still at level index 0 and an upgrade is
		// affordable, but only before the game starts; the launch hint shows only while aiming and
		// when the upgrade hint's condition is false.
		bool powerTuto = appController.GetCurrentLevelsHandler().PowerLevel.levelIdx == 0 && appController.CanUpgrade(appController.GetCurrentLevelsHandler().PowerLevel);
		upgradeTuto.SetActive(powerTuto && !appController.coreGame.Started);
		launchTuto.SetActive(!powerTuto && appController.coreGame.Aiming);

		// anchorMax is a struct, so it is copied, given the launch force ratio as its height, and
		// written back.
		Vector2 gaugeSize = powerGauge.anchorMax;
		gaugeSize.y = appController.coreGame.LaunchForceRatio;
		powerGauge.anchorMax = gaugeSize;

		if (newSkinNotif != null)
		{
			newSkinNotif.SetActive(appController.HasAnyNewSkin());
		}
    }
	public void AskRating()
	{
		uiRate.Show();
	}
	/// <summary>
	/// Polled every frame; the idle rewards popup opens only if rewards are due, the popup is not
	/// already open and no ad is playing.
	/// </summary>
	public void OpenIdlePopupIfNeeded()
	{
        if (appController.idleController.ShouldGiveIdleRewards() && !rewardsPopup.gameObject.activeSelf && !AppController.instance.ads)
		{
			onIdleRewardShown.Invoke();
			SavedDataTU rewards = appController.idleController.GetPendingIdleRewards();
			rewardsPopup.ShowWithRewards(rewards.count, idleRewardReasonTxt, appController.idleController.ApplyPendingIdleRewards, DoubleOfflineRewards);
        }
    }
    
    public void DoubleOfflineRewards(System.Action cb)
    {
        onIdleRewardDoubleClicked.Invoke();
		// The idle rewards are applied only once the controller reports the doubling done, then cb
		// hands control back to the popup.
		appController.DoubleIdleRewards(() =>
		{
			appController.idleController.ApplyPendingIdleRewards();
            cb.Invoke();
        });
	}
    public void OpenLevelUpPopupIfNeeded()
	{
		// The activeSelf check keeps the per-frame poll from reopening the popup while it is
		// showing.
		if (appController.PendingLevelUp != null && !levelUpPopup.gameObject.activeSelf)
		{
			// Null goes in place of the double handler once the pending level-up is marked
			// doubled.
			levelUpPopup.ShowWithLevel(
				appController.PendingLevelUp.rewards.count,
				string.Format(levelUpMessage, appController.GetPlayerLevel()),
				appController.PendingLevelUp.prevLevel,
				appController.PendingLevelUp.newLevel,
				appController.ApplyLevelUp,
				appController.PendingLevelUp.doubled ? null : (System.Action<System.Action>) DoubleLevelUp
				);
			onLevelUpShown.Invoke();
		}
	}

	private void DoubleLevelUp(System.Action cb)
	{
		onLevelUpDoubleClicked.Invoke();
		appController.DoubleLevelUp(() =>
		{
			appController.ApplyLevelUp();
            cb.Invoke();
        });
	}

	private void RefreshUpgrades()
	{
		LevelsHandler levelsHandler = appController.GetCurrentLevelsHandler();

		// Each button is optional; Unity's object bool check skips unassigned ones, and all
		// buttons share the same levels handler.
		if (powerUpgrade)
		{
			powerUpgrade.Refresh(levelsHandler, appController);
		}

		if (liftUpgrade)
		{
			liftUpgrade.Refresh(levelsHandler, appController);
		}

		if (blowUpgrade)
		{
			blowUpgrade.Refresh(levelsHandler, appController);
		}

		if (idleUpgrade)
		{
			idleUpgrade.Refresh(levelsHandler, appController);
		}
	}

	public void StartGame()
	{
		// The run is started before the menu hides.
		appController.coreGame.Go();
        OnInteraction("hide");
        Hide();
	}

	private void UpdateBestScore()
	{
		if (score != null)
		{
			score.text = appController.GetBestScore().ToString();
		}
	}

	public override bool OnBack()
	{
		// Back on the main menu always asks for quit confirmation and returns true.
		quitPopup.Show();
		return true;
	}

	public void ShowSettings()
	{
		// Opening settings sets the public sounds flag and calls the controller's Android method
		// with set_unity.
		sounds = true;
        settings.Show();
        AppController.instance.Android("set_unity");
    }
	public void ShowSkins()
	{
		skins.Show();
	}

	private void InitPlanetButtons()
	{
		planetButtons = new List<UIPlanetButton>();
		foreach (PlanetDef planet in appController.coreGame.def.planets)
		{
            // Buttons are created in the order of the planets list; the lambda in
            // RefreshPlanetButton captures each call's planet, so every button opens its own
            // planet.
            UIPlanetButton button = Instantiate(planetButtonPrefab, planetButtonsCont);
			RefreshPlanetButton(planet, button);
			planetButtons.Add(button);
			planetButtons[0].name = "PlanetButtonTravel";
        }
        
    }
	private void RefreshPlanetsButtons()
	{
		foreach (UIPlanetButton button in planetButtons)
		{
			RefreshPlanetButton(button.Planet, button);
		}
	}

	private void RefreshPlanetButton(PlanetDef planet, UIPlanetButton button)
	{
		bool unlocked = appController.IsPlanetUnlocked(planet);
		bool isNew = !appController.GetPlanetData(planet.name).seen;

		button.Setup(appController.CurrentPlanetDef, planet, unlocked, isNew, () => TryOpenPlanet(planet));
	}

	private void UpdatePlanetButton()
	{
		// Adding Count before the modulo keeps the index non-negative: with 4 planets, index 3
		// wraps to 0, and an IndexOf result of -1 also gives 0.
		int nextIndex = (appController.coreGame.def.planets.IndexOf(appController.CurrentPlanetDef) + 1 + appController.coreGame.def.planets.Count) % appController.coreGame.def.planets.Count;
		PlanetDef nextPlanet = appController.coreGame.def.planets[nextIndex];

		bool unlocked = appController.IsPlanetUnlocked(nextPlanet);
		bool isNew = !appController.GetPlanetData(nextPlanet.name).seen;

		switchPlanetButton.Setup(appController.CurrentPlanetDef, nextPlanet, unlocked, isNew, () => TryOpenPlanet(nextPlanet));
	}

	// Loading
	public void OnPlanetLoaded()
	{
		// Update buttons states
		UpdatePlanetButton();
		RefreshPlanetsButtons();

		// New Planet popup
		TryOpenNewPlanet();
	}

	public void TryOpenPlanet(PlanetDef planet)
	{
        if (appController.IsPlanetUnlocked(planet))
        {
            appController.LoadPlanet(planet);
        }
        else
        {
            lockedPlanetPopup.Show(planet);
        }
    }

	public void TryOpenNewPlanet()
	{
		// The seen flag is set even when showNewPopup suppresses the popup.
		if (!appController.GetCurrentPlanetData().seen)
		{
			appController.SetCurrentPlanetSeen();

			if (appController.CurrentPlanetDef.showNewPopup)
			{
				newPlanetPopup.Show(appController.CurrentPlanetDef);
			}
		}
	}

	public void OpenUnlockedPlanetIfNeeded()
	{
		// At most one popup opens per call. The first unlocked planet with an unseen popup and
		// showNewPopup set is shown and the loop stops. Unlocked planets without showNewPopup are
		// marked seen silently along the way.
		foreach (PlanetDef planet in appController.coreGame.def.planets)
		{
			bool unlocked = appController.IsPlanetUnlocked(planet);
			bool isNew = !appController.GetPlanetData(planet.name).newPopupSeen;

			if (unlocked && isNew)
			{
				if (planet.showNewPopup)
				{
					unlockedPlanetPopup.Show(planet);
					return;
				}
				else
				{
					appController.SetPlanetUnlockedPopupSeen(planet);
				}
			}
		}
	}
}
