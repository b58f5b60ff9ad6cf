/*
 * Presents the end-of-run screen from the app controller's pending game result. Show sets the
 * score and time counters, toggles the best-score marker and opens the rewards popup with a
 * collect handler and, unless the result is already doubled, a double handler. Both handlers apply
 * the pending result before Quit. Quit reports the interaction, ends the game through the
 * controller and calls a method on the current Android activity. Start publishes the component
 * through the static instance.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine.UI;

public class UIGameOver : UIMenu
{
	[SerializeField]
	UIIncrementableCounter scoreCounter;
	[SerializeField]
	UIIncrementableCounter timeCounter;
	[SerializeField]
	UIRewardsPopup rewardsPopup;
	[SerializeField]
	GameObject best;
	[SerializeField]
	Image progressionGauge;
	[SerializeField]
	string rewardReasonTxt;
	public UnityEvent onRewardShown;
	public UnityEvent onRewardDoubleClicked;
    public static UIGameOver instance;

    int gameover_count = 0;
	public void Start()
	{
        instance = this;
		gameover_count = 0;
    }
	public override void Show()
	{
		base.Show();
		long score = appController.PendingGameResult.score;
		if (scoreCounter != null)
		{
			scoreCounter.SetTargetValue(score);            
        }

		if (rewardsPopup != null)
		{
            onRewardShown.Invoke();

            // Once the pending result is marked doubled, null goes in place of the double handler,
            // so the popup gets no way to double it again.
            rewardsPopup.ShowWithRewards(
				appController.PendingGameResult.currencyWon,
				rewardReasonTxt,
				ApplyAndQuit,
				appController.PendingGameResult.doubled ? null : (Action< Action>) DoubleRewards
			);            
		}

		if (best != null)
		{
			long prevBest = appController.GetBestScore();
			// An equal score counts as best: with a previous best of 120, a score of 120 shows the
			// marker.
			best.SetActive(score >= prevBest);
		}

		if (timeCounter != null)
		{
			timeCounter.Init((long)appController.coreGame.GameTime);
		}
	}
    public void DoubleRewards(Action cb)
	{
		onRewardDoubleClicked.Invoke();
		// Nothing happens until the controller calls back; inside the callback the result is
		// applied, the popup's continuation cb runs, then Quit closes the screen.
		appController.DoubleGameResult(() =>
		{
			appController.ApplyPendingGameResult();
            cb.Invoke();

			Quit();
		});
    }

	public void ApplyAndQuit()
	{
		appController.ApplyPendingGameResult();
		Quit();
	}

	public void Quit()
	{
		OnInteraction("Quit");
		appController.PostEndGame();
        Android_test("showInters");
    }
    public void Android_test(string method)
    {
        // Fetches the current activity from UnityPlayer through JNI and calls the named
        // no-argument Java method; the using blocks release both references.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            currentActivity.Call(method);
        }
    }
    public void Android_T(string method, params object[] objs)
    {
        // Same call as Android_test, but objs are forwarded as the Java method's arguments.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call(method, objs);
    }
    public void AdReward()
	{
		onRewardDoubleClicked.Invoke();
		// Same doubling flow as DoubleRewards, but there is no popup continuation to invoke.
		appController.DoubleGameResult(() =>
		{
			appController.ApplyPendingGameResult();
			Quit();
		});
    }
    public void testvideo()
    {
        // Reopens the rewards popup with the same arguments Show uses.
        rewardsPopup.ShowWithRewards(
        appController.PendingGameResult.currencyWon,
        rewardReasonTxt,
        ApplyAndQuit,
        appController.PendingGameResult.doubled ? null : (Action<Action>)DoubleRewards
        );
    }

}
