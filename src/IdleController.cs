using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Offline earnings: the time the app was last left is saved; coming back (start or resume) after
/// minIdleDurationSeconds makes a pending CURRENCY reward of rewardsPerMinute per minute away,
/// the time capped at maxIdleDurationSeconds.
/// </summary>
public class IdleController : MonoBehaviour
{
    [SerializeField]
    private SavedDataController savedData;
    public RewardsGivenEvent onRewardsGivenEvent = new RewardsGivenEvent();

    private IdleConf conf;
    private bool checkPending;
    private bool hasPending;
    private bool doubled;
    private SavedDataTU pending;

    public void SetConf(IdleConf conf)
    {
        this.conf = conf;
    }

    private void Start()
    {
        checkPending = true;
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SetLeaveTime(DateTime.UtcNow.Ticks);
        }
        else
        {
            checkPending = true;
        }
    }

    private void OnApplicationQuit()
    {
        SetLeaveTime(DateTime.UtcNow.Ticks);
    }

    private void SetLeaveTime(long ticks)
    {
        savedData.SavedData.lastLeaveTime = ticks;
        savedData.SaveData();
    }

    // Checked in Update, so that AppController.Start has set the conf.
    private void Update()
    {
        if (!checkPending || conf == null)
        {
            return;
        }
        checkPending = false;
        var left = savedData.SavedData.lastLeaveTime;
        if (left == 0)
        {
            return;
        }
        // Each absence is counted once.
        SetLeaveTime(0);
        var seconds = TimeSpan.FromTicks(DateTime.UtcNow.Ticks - left).TotalSeconds;
        var count = (long)(conf.rewardsPerMinute * Math.Min(seconds, conf.maxIdleDurationSeconds) / 60);
        if (seconds >= conf.minIdleDurationSeconds && count > 0)
        {
            pending = new SavedDataTU(SavedDataTUType.CURRENCY, (hasPending ? pending.count : 0) + count);
            hasPending = true;
            doubled = false;
        }
    }

    public bool ShouldGiveIdleRewards()
    {
        return hasPending;
    }

    public SavedDataTU GetPendingIdleRewards()
    {
        return pending;
    }

    // A pending reward is doubled once, however many videos end.
    public void DoubleRewards()
    {
        if (doubled)
        {
            return;
        }
        doubled = true;
        pending.count *= 2;
    }

    public void ApplyPendingIdleRewards()
    {
        if (!hasPending)
        {
            return;
        }
        hasPending = false;
        savedData.SavedData.inventory.AddReward(pending);
        savedData.SaveData();
        onRewardsGivenEvent.Invoke(pending);
    }

    [Serializable]
    public class RewardsGivenEvent : UnityEvent<SavedDataTU>
    {
    }
}

public class IdleConf
{
    public double minIdleDurationSeconds;
    public double maxIdleDurationSeconds;
    public float rewardsPerMinute;
}
