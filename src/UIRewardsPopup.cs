/*
 * Shows a reward popup. ShowWithRewards stores the two callbacks, fills the counters with the
 * amount and its double, and decides how many coins to scatter. The player either collects or asks
 * to double; doubling hands CollectAndQuit to the double callback, which calls it when that flow
 * ends. Collecting spawns the coins and hides the menu, and HideDone then runs the collect
 * callback once and clears it. The collected flag blocks a second collect or double until the next
 * ShowWithRewards.
 */
using System;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Localization;
using TORVEVIK.UnityToolkit.Pooling;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;

public class UIRewardsPopup : UIMenu
{
    [SerializeField]
    private UIIncrementableCounter currency;
    [SerializeField]
    private UIIncrementableCounter collectCurrency;
    [SerializeField]
    private UIIncrementableCounter collectDoubleCurrency;
    [SerializeField]
    private TextWrapper reasonTxt;
    [SerializeField]
    private RectTransform coinPrefab;
    [SerializeField]
    private float maxCoinDelta;
    [SerializeField]
    private int coinCountRatio;
    [SerializeField]
    private int coinCountMax;
    [SerializeField]
    private GameObject doubleButton;
    private Action collectCallback;
    private Action<Action> doubleCallback;
    private int coinCount;
    private bool collected;
    private bool rewardedVideoReady;

    public virtual void ShowWithRewards(long currencyWon, string reasonMessage, Action collectCallback, Action<Action> doubleCallback)
    {
        // Read once per showing; Update uses this cached value instead of asking the ads
        // controller every frame.
        rewardedVideoReady = UniqueInstance<PPPAdsController>.Instance.IsRewaredVideoReady();
        this.collectCallback = collectCallback;
        this.doubleCallback = doubleCallback;
        if (currency != null)
        {
            currency.SetTargetValue(currencyWon);
        }
        if (collectCurrency != null)
        {
            collectCurrency.SetTargetValue(currencyWon);
        }
        if (collectDoubleCurrency != null)
        {
            collectDoubleCurrency.SetTargetValue(currencyWon * 2L);
        }
        if (reasonTxt != null)
        {
            reasonTxt.text = UniqueInstance<LocalizationManager>.Instance.Localize(reasonMessage);
        }
        collected = false;
        // Natural log of the amount times coinCountRatio, clamped to the range 1 to coinCountMax.
        // With 100 won, a ratio of 2 and a max of 20: ln 100 ≈ 4.6, times 2 is 9.2, so 9 coins. An
        // amount of 0 gives negative infinity, which clamps to 1.
        coinCount = (int) Mathf.Clamp(Mathf.Log(currencyWon) * coinCountRatio, 1, coinCountMax);

        // Update overwrites this on the next frame using the cached video readiness instead of the
        // ads setting.
        doubleButton.gameObject.SetActive(doubleCallback != null && !UniqueInstance<PPPAdsController>.Instance.disableAds);
        Show();
    }

    public void Update()
    {
        doubleButton.gameObject.SetActive(doubleCallback != null && rewardedVideoReady);
    }

    public void DoubleAndQuit()
    {
        Debug.Log("视屏=" + collected);
        if (collected)
        {
            Debug.Log("+-+-+-");
            return;
        }
        else
        {
            // collected stays false here; it is set only when the callback calls CollectAndQuit.
            doubleCallback(CollectAndQuit);
        }
    }

    public void CollectAndQuit()
    {
        Debug.Log("视屏fasle=" + collected);
        if (collected)
        {
            Debug.Log("+-+-+-");
            return;
        }
        collected = true;
        for (var i = 0; i < coinCount; i++)
        {
            SpawnCoin();
        }
        Hide();
    }

    public void HideDone()
    {
        DisableNow();
        // Cleared before invoking, so a callback that calls ShowWithRewards again keeps its new
        // collect callback, and a repeated HideDone runs nothing.
        var cb = collectCallback;
        collectCallback = null;
        if (cb != null)
        {
            cb();
        }
    }

    private void SpawnCoin()
    {
        var coin = PoolsManager.InstantiatePrefab(coinPrefab, transform, default(Vector3), default(Quaternion), false);
        // Random offset of up to ±maxCoinDelta on each axis; the integer Range gives whole degrees
        // from 0 to 359.
        coin.anchoredPosition = new Vector2(UnityEngine.Random.Range(-maxCoinDelta, maxCoinDelta), UnityEngine.Random.Range(-maxCoinDelta, maxCoinDelta));
        coin.transform.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
        coin.gameObject.SetActive(true);
    }

    /// <summary>
    /// A back press collects the single reward rather than closing without it.
    /// </summary>
    public override bool OnBack()
    {
        CollectAndQuit();
        return true;
    }

    private void Start()
    {
        
    }
}
