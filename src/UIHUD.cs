/*
 * Mirrors app and game state onto the in-game HUD. Start subscribes handlers to controller and
 * core-game events, and each handler either resets a counter with Init or animates it toward a new
 * value with SetTargetValue. Update runs every frame, filling the target-distance gauge and
 * sliding the current and best distance markers along their track. UpdateLevel caches the target
 * distance that the gauge divides by.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TORVEVIK.UnityToolkit.UI;

public class UIHUD : MonoBehaviour
{
	[SerializeField]
	UIIncrementableCounter currencyCounter;
	[SerializeField]
	UIIncrementableCounter planetAndLevel;
	[SerializeField]
	UIIncrementableCounter targetDist;
	[SerializeField]
	UIIncrementableCounter objectivesMax;
	[SerializeField]
	UIIncrementableCounter objectivesCount;
	[SerializeField]
	UIIncrementableCounter ballooonsCount;
	[SerializeField]
	AppController app;
	[SerializeField]
	Image distanceToTargetGauge;
	[SerializeField]
	RectTransform currentDistCont;
	[SerializeField]
	UIIncrementableCounter currentDist;
	[SerializeField]
	RectTransform bestDistCont;
	[SerializeField]
	UIIncrementableCounter bestDist;
	[SerializeField]
	Image planetIcon;

	private float targetDistValue;

	private void Start()
	{
		app.onCurrenciesChanged.AddListener(UpdateCurrency);
		currencyCounter.Init(app.GetCurrencies());

		app.onLevelChanged.AddListener(UpdateLevel);
        app.onPlanetLoaded.AddListener(OnPlanetLoaded);
        app.coreGame.OnReachTarget.AddListener(UpdateTargetsCount);
        app.coreGame.onGameStarted.AddListener(GameStarted);
        app.coreGame.OnReachBalloon.AddListener(UpdateBalloonsCount);

        currentDist.Init(0);
        bestDist.Init(0);
    }

	void OnPlanetLoaded()
	{
		objectivesMax.Init(app.coreGame.targets.Length);
		objectivesCount.Init(app.GetUnlockedTargetCount());
        ballooonsCount.Init(app.GetBalloonsCount());
        planetIcon.sprite = app.CurrentPlanetDef.smallIcon;

        // Refreshes the level text and the cached target distance for the newly loaded planet.
        UpdateLevel();
    }

    void GameStarted()
    {
        // The target argument is never read, so null is passed just to reuse the refresh.
        UpdateTargetsCount(null);
    }
    
	private void Update()
	{
		// targetDistValue is only set by UpdateLevel; before the first planet load it is zero and
		// the gauge stays empty.
		distanceToTargetGauge.fillAmount = targetDistValue > 0 ? app.coreGame.Score / targetDistValue : 0;

		SetCounter(currentDistCont, currentDist, app.coreGame.Score, app.GetTargetDist());
		SetCounter(bestDistCont, bestDist, app.GetBestScore(), app.GetTargetDist());
	}
    
	void UpdateCurrency(string reason, long delta)
	{        
        currencyCounter.SetTargetValue(app.GetCurrencies());
	}

	void UpdatePlanetLevel()
    {
        // The stored level is zero-based and the HUD shows it one-based, so level 0 displays as 1.
        planetAndLevel.Init(app.GetPlayerLevel() + 1);
	}

    void UpdateLevel()
	{        
        UpdatePlanetLevel();
        targetDistValue = app.GetTargetDist();
        targetDist.Init((long)targetDistValue);
    }

    void UpdateObjectives()
    {
        UpdatePlanetLevel();
        targetDistValue = app.GetTargetDist();
        targetDist.Init((long)targetDistValue);
    }

    void UpdateTargetsCount(TargetPos target)
    {
        objectivesMax.Init(app.coreGame.targets.Length);
        // The maximum is reset instantly, while the count animates toward the new unlocked total.
        objectivesCount.SetTargetValue(app.GetUnlockedTargetCount());
    }

    void UpdateBalloonsCount(TargetPos balloon)
    {
        ballooonsCount.SetTargetValue(app.GetBalloonsCount());
    }

    void SetCounter(RectTransform cont, UIIncrementableCounter counter, long value, float targetValue)
    {
        // value / targetValue is float division, clamped to 0..1: a value of 150 against a target
        // of 600 gives 0.25, and anything past the target pins the marker at 1.
        float ratio = Mathf.Clamp01(value / targetValue);

		// Setting both anchors to the same point places the marker at that fraction of the
		// parent's width, vertically centered.
		cont.anchorMin = new Vector2(ratio, 0.5f);
		cont.anchorMax = new Vector2(ratio, 0.5f);

		counter.SetTargetValue(value);
    }
}
