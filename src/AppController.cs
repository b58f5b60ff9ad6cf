/*
 * Central controller for a paper-plane game: it wires the core game, saved data, idle rewards and
 * ads, and it reacts to game events such as the game ending, reaching a target or reaching a
 * balloon. Loading a planet runs as a coroutine that swaps the additive scene and then rebuilds
 * the core game through Reset. Per-planet progress (level, best distance, balloons, unlocked
 * targets) lives in SavedPlanetData records that are created on first access. Upgrade levels,
 * currency and the no-ad flag are stored as inventory counts. Rewarded-ad flows set one of four
 * mode flags, so that a later Ads_Method("1") call knows which pending result to double.
 */
using System;
using System.Collections.Generic;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Inventory;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using TORVEVIK.UnityToolkit.Ads;
using TORVEVIK.UnityToolkit.Pooling;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AppController : MonoBehaviour
{
    public CoreGameController coreGame;
    public SavedDataController savedDataController;
    public IdleController idleController;
    public PPPAdsController adController;
    public PlanetDef defaultPlanet;
    [SerializeField] private Dude dude;
    [SerializeField] private UIBestScorePanel bestScorePrefab;

    [HideInInspector]
    public UnityEvent onGameExited;
    [HideInInspector]
    public UnityEvent onGameResult;
    [HideInInspector]
    public UnityEvent onUpgradesChanged;
    [HideInInspector]
    public UnityEvent onLevelChanged;
    [HideInInspector]
    public UnityEvent onIapPurchase;
    [HideInInspector]
    public UnityEvent onPlaneFoldingChanged;
    [HideInInspector]
    public UnityEvent onPlaneTextureChanged;
    [HideInInspector]
    public UnityEvent onPlanetStartLoading;
    [HideInInspector]
    public UnityEvent onPlanetLoaded;

    [HideInInspector]
    public CurrencyChangeEvent onCurrenciesChanged = new CurrencyChangeEvent();

    /// <summary>
    /// Scene name of the planet loaded most recently; it is set only after the additive load has
    /// finished.
    /// </summary>
    string loadedScene;

    /// <summary>
    /// Filled by OnGameEnded and cleared by Reset, so it stays readable until the player quits the
    /// result screen.
    /// </summary>
    public GameResult PendingGameResult { get; private set; }
    /// <summary>
    /// Filled by PlayerLevelInc or DebugLevelUpReady, and consumed and nulled by ApplyLevelUp.
    /// </summary>
    public LevelUp    PendingLevelUp { get; private set; }

    PlaneFoldDef currentFolding;
    /// <summary>
    /// Folds that became unlocked through a level-up. These are held only in memory and are never
    /// written to saved data in this class.
    /// </summary>
    readonly HashSet<PlaneFoldDef> newFoldSkins = new HashSet<PlaneFoldDef>();
    
    PlaneTextureDef currentTexture;
    /// <summary>
    /// Textures that became unlocked through a level-up. Like the fold set, these are held only in
    /// memory.
    /// </summary>
    readonly HashSet<PlaneTextureDef> newTextures = new HashSet<PlaneTextureDef>();
    
    GameObject[] allObjects;
    private Image aa;

    private Component[] components = new Component[3];
    private List<Component> comList = new List<Component>();

    public AdResult ad;

    /// <summary>
    /// Assigned in Awake, so if more than one controller exists, the last one to wake wins.
    /// </summary>
    public static AppController instance;

    List<string> levelTexts = new List<string>();//关卡的文本
    List<bool> levelRewardGameTypes = new List<bool>();//关卡奖励游戏类型
    
    public AppController()
    {
        onCurrenciesChanged = new CurrencyChangeEvent();
        newFoldSkins = new HashSet<PlaneFoldDef>();
        newTextures = new HashSet<PlaneTextureDef>();
        components = new Component[3];
        comList = new List<Component>();
    }

    public void Awake()
    {
        // FixedNegativCurrency runs first so that no listener or UI reads a negative balance.
        instance= this;
        FixedNegativCurrency();
        Application.targetFrameRate = 60;
        coreGame.OnGameEnded.AddListener(OnGameEnded);

        coreGame.OnReachTarget.AddListener(OnReachTarget);
        coreGame.OnReachBalloon.AddListener(OnReachBalloon);
        idleController.onRewardsGivenEvent.AddListener(OnIdleRewards);
        // A planet is set at once because Start calls UpdateIdle, which reads this planet's level
        // deltas, before the asynchronous load has assigned the real planet.
        CurrentPlanetDef = coreGame.def.planets[0];
    }

    private void OnIdleRewards(SavedDataTU rewards)
    {
        // Reports the idle reward amount under the "idleRewards" reason, so currency listeners can
        // refresh.
        onCurrenciesChanged.Invoke("idleRewards", rewards.count);
    }

    /// <summary>
    /// Rebuilds the core game from the current planet, the upgrade levels, the unlocked targets and
    /// the current skins. PendingLevelUp is left untouched here.
    /// </summary>
    void Reset()
    {
        coreGame.Quit();
        // This needs the current planet's data, so CurrentPlanetDef must already be assigned.
        coreGame.Reset(CurrentPlanetDef, GetCurrentLevelsHandler(), GetCurrentPlanetData().unlockedTargets, CurrentFolding, CurrentTexture);
        PendingGameResult = null;
    }

    public void Start()
    {
        LoadPlanet(defaultPlanet);
        InitCurrentFolding();
        InitCurrentTexture();
        UpdateIdle();
        // Unity's Android bridge: the current activity is fetched once here and reused by ads_bool
        // and Android, so those calls only work after Start has run.
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // Calls the activity's Java method named start_music, which takes no arguments.
        currentActivity.Call("start_music");
    }
    public PlanetDef CurrentPlanetDef { get; private set; }
    public void UnloadCurrentPlanet()
    {
    }

    public bool IsLoadingPlanet { get; private set; }

    public void LoadPlanet(PlanetDef planet)
    {
        UnloadCurrentPlanet();
        // The load runs as a coroutine; IsLoadingPlanet and LoadingRatio expose its progress until
        // it finishes.
        StartCoroutine(LoadPlanetAsync(planet));
    }
    public bool IsPlanetUnlocked(PlanetDef planet)
    {
        return IsUnlocked(planet.unlockCondition);
    }

    public float LoadingRatio { get; private set; }
    public PlanetDef LoadingPlanet { get; private set; }

    IEnumerator LoadPlanetAsync(PlanetDef planet)
    {
        LoadingRatio = 0f;
        LoadingPlanet = planet;
        IsLoadingPlanet = true;
        onPlanetStartLoading.Invoke();
        // Clears the core game before its scene is unloaded.
        coreGame.Clean();
        var activeScene = SceneManager.GetActiveScene();

        // From the last, as each unload shifts the scenes after it.
        for(var i=SceneManager.sceneCount-1; i>=0; i--)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene == activeScene)
                continue;
            // A null operation, for example for a scene that cannot be unloaded, skips the wait
            // instead of blocking.
            var unload = SceneManager.UnloadSceneAsync(scene);
            while (unload != null && !unload.isDone)
                yield return null;
        }

        var op = SceneManager.LoadSceneAsync(planet.scene, LoadSceneMode.Additive);
        // Activation is held back, so progress stops near 0.9 under Unity's async loading;
        // activation is then allowed, which lets the loop finish.
        op.allowSceneActivation = false;

        while (!op.isDone)
        {
            // LoadingRatio therefore moves from 0 to about 0.9 and then jumps to 1 after
            // activation.
            LoadingRatio = op.progress;
            if (op.progress >= 0.9f)
                op.allowSceneActivation = true;
            yield return null;
        }

        loadedScene = planet.scene;
        LoadingRatio = 1f;
        CurrentPlanetDef = planet;
        // The core game is prepared only after the scene is active and CurrentPlanetDef points at
        // the new planet, and Reset below depends on both.
        coreGame.InitForCurrentPlanet();
        IsLoadingPlanet = false;
        if (CurrentPlanetDef.dudeSkin != null)
            dude.SetSkin(CurrentPlanetDef.dudeSkin);
        Reset();
        onPlanetLoaded.Invoke();
    }

    void TryLoadScene(string name)
    {
        // Returns early when a scene with this name is already loaded, so it is never added twice.
        if (SceneManager.GetSceneByName(name).IsValid())
            return;
        SceneManager.LoadScene(name, LoadSceneMode.Additive);
    }

    public void PostEndGame()
    {
        Quit();
    }

    public void Quit()
    {
        Reset();
        onGameExited.Invoke();
    }

    void OnReachTarget(TargetPos target)
    {
        // The target list may be null in older or new records, so it is created on demand. Target
        // names are stored once, but the data is saved even when the target was already known.
        var pData = GetCurrentPlanetData();
        if (pData.unlockedTargets == null)
            pData.unlockedTargets = new List<string>();
        if (!pData.unlockedTargets.Contains(target.name))
        {
            pData.unlockedTargets.Add(target.name);
        }
        savedDataController.SaveData();
    }

    void OnReachBalloon(TargetPos balloon)
    {
        GetCurrentPlanetData().baloonCount++;
        savedDataController.SaveData();
    }

    public bool IsTargetUnlocked(string targetId)
    {
        return GetCurrentPlanetData().unlockedTargets.Contains(targetId);
    }

    public int GetUnlockedTargetCount()
    {
        var pData = GetCurrentPlanetData();
        // A missing target list counts as zero.
        return pData.unlockedTargets == null ? 0 : pData.unlockedTargets.Count;
    }

    public long GetBalloonsCount()
    {
        return GetCurrentPlanetData().baloonCount;
    }

    public long GetBestScore()
    {
        return GetCurrentPlanetData().bestDistance;
    }

    void OnGameEnded()
    {
        var bestScore = GetBestScore();
        var score = coreGame.Score;
        var newBest = 0;
        // A new best distance is stored, and a best-score panel is spawned at the plane and turned
        // to face the camera.
        if (score > bestScore)
        {
            newBest++;
            GetCurrentPlanetData().bestDistance = score;
            var pannel = PoolsManager.InstantiatePrefab(bestScorePrefab, coreGame.instanceCont);
            pannel.Setup(coreGame.plane.transform.position, score);
            pannel.transform.rotation = coreGame.cam.cam.transform.rotation;
            pannel.gameObject.SetActive(true);
            // Hides one nested child of the panel, found by its fixed path of child indices.
            pannel.transform.GetChild(0).GetChild(1).GetChild(2).gameObject.SetActive(false);
            coreGame.plane.PlayBestScoreFx();
        }

        // Passing the distance of the current level triggers a level-up calculation; it is applied
        // later through ApplyLevelUp.
        if (score > GetTargetDist())
            PlayerLevelInc(score);
        savedDataController.SaveData();
        // For example, with scoreToCurrency 0.5, a score of 300 and a multiplier of 2, the player
        // wins 300. Fractions are cut off by the int cast.
        var currencies = coreGame.def.scoreToCurrency * score *coreGame.CurrentPlanet.currencyMultiplier;
        PendingGameResult = new GameResult
        {
            currencyWon = (int)currencies,
            score = score
        };
        onGameResult.Invoke();
        // The free-upgrade rotation moves on after every game, whether or not an ad was watched.
        NextFreeUpgrade();
    }

    public bool CanUpgrade(BaseLevelHandler level)
    {
        // The cost depends only on the level index, through the core definition.
        return savedDataController.SavedData.inventory.HasCost(GetLevelCost(level));
    }

    public SavedDataTU GetLevelCost(BaseLevelHandler level)
    {
        return coreGame.def.GetLevelCost(level.levelIdx);
    }

    public bool Upgrade(SavedDataTUType type)
    {
        // Records which sibling button was pressed, so that level_upgrade can find its
        // UIUpgradeButton after a rewarded ad. This reads the currently selected UI object.
        upgradeButtonsParent = EventSystem.current.currentSelectedGameObject.transform.parent;
        for (int i = 0; i < EventSystem.current.currentSelectedGameObject.transform.parent.childCount; i++)
        {
            testss(i);
        }
        var level = GetCurrentLevelsHandler().GetLevel(type);
        if (CanUpgrade(level))
        {
            var cost = GetLevelCost(level);
            savedDataController.SavedData.inventory.PayCost(cost);
            onCurrenciesChanged.Invoke("upgradeCost", -cost.count);
            DoUpgrade(level);
            savedDataController.SaveData();
            return true;
        }
        else if (IsUpgradeRVFree(level))
        {
           
            // Returns true once the ad flow has been requested; the level is raised later, in the
            // ad callback.
            DoFreeRvUpgrade(level);
            return true;
        }
        else
            return false;
    }

    public void DoUpgrade(BaseLevelHandler level)
    {
        // A level is the inventory count of its type, so an upgrade adds 1 to that count.
        savedDataController.SavedData.inventory.AddReward(level.type, 1);
        onUpgradesChanged.Invoke();
        // Rebuilds the level handler so that the core game and the idle config take the new level.
        coreGame.ChangeLevels(GetCurrentLevelsHandler());
        UpdateIdle();
    }

    public void DoFreeRvUpgrade(BaseLevelHandler level)
    {
        // Only level_game is set, so Ads_Method("1") sends this ad to level_upgrade.
        reward_game = false;       
        level_game = true;
        reward_game_end = false;
        idle_game = false;
        adController.DoActionWithRewardedAd(() =>
        {
            NextFreeUpgrade();
            DoUpgrade(level);
        }, () =>
        {
        });
        
    }

    SavedDataTUType GetCurrentRVFreeUpgrade()
    {
        var idx = savedDataController.SavedData.currentFreeUpgradeIdx;
        // Cycles through freeRvRotation by index. For example, with three entries and index 4, 4 %
        // 3 = 1 picks the second entry. The list must not be empty, or the modulo divides by zero.
        return coreGame.def.freeRvRotation[idx%coreGame.def.freeRvRotation.Count];
    }

    public bool IsUpgradeRVFree(BaseLevelHandler level)
    {
        // Free only when a video is available, the type is the current rotation entry and the
        // level index has reached minFreeRVLevelIdx.
        return ads_bool() && level.type == GetCurrentRVFreeUpgrade()
               && level.levelIdx >= coreGame.def.minFreeRVLevelIdx;
    }

    public void NextFreeUpgrade()
    {
        savedDataController.SavedData.currentFreeUpgradeIdx++;
        savedDataController.SaveData();
    }

    public LevelsHandler GetCurrentLevelsHandler()
    {
        // A fresh handler is built on each call. Power and lift levels are shifted by the current
        // planet's deltas, or by 0 when no planet is set, while blow and idle are never shifted.
        var ret = new LevelsHandler();
        
        
        ret.PowerLevel.Assign(coreGame.def, savedDataController.SavedData.inventory, SavedDataTUType.POWER_LEVEL,CurrentPlanetDef==null?0:CurrentPlanetDef.powerLevelDelta);
        ret.LiftLevel .Assign(coreGame.def, savedDataController.SavedData.inventory, SavedDataTUType.LIFT_LEVEL, CurrentPlanetDef==null?0:CurrentPlanetDef.liftLevelDelta);
        ret.BlowLevel .Assign(coreGame.def, savedDataController.SavedData.inventory, SavedDataTUType.BLOW_LEVEL, 0);
        ret.IdleLevel .Assign(coreGame.def, savedDataController.SavedData.inventory, SavedDataTUType.IDLE_LEVEL, 0);
        return ret;
    }

    public void SetLevel(SavedDataTUType levelType, int level)
    {
        // Overwrites the stored level count directly, with no cost and no events.
        savedDataController.SavedData.inventory.SetCount(levelType, level);
        savedDataController.SaveData();
    }

    SavedPlanetData MigrateOldData()
    {
        // Runs only when the default planet has no record yet. It builds that record from the
        // legacy inventory counters and the legacy target list.
        var ret = savedDataController.SavedData.planetsData.Find(pd => pd.planetId == defaultPlanet.name);
        if (ret == null)
        {
            ret = new SavedPlanetData();
            ret.planetId = defaultPlanet.name;
            ret.level = savedDataController.SavedData.inventory.GetCount(SavedDataTUType.OLD_PLAYER_LEVEL);
            ret.baloonCount = savedDataController.SavedData.inventory.GetCount(SavedDataTUType.OLD_BALLOONS_COUNT);
            ret.bestDistance = savedDataController.SavedData.inventory.GetCount(SavedDataTUType.OLD_BEST_SCORE_DEFAULT);
            
            ret.unlockedTargets = savedDataController.SavedData.GetOldUnlockedTarget();
            // The old targets are cleared after being copied, so they cannot be copied into a
            // second record.
            savedDataController.SavedData.ClearOldUnlockedTargets();
            // Marked as seen so that the default planet never shows a new-planet popup to existing
            // players.
            ret.seen = true;
            ret.newPopupSeen = true;
            savedDataController.SavedData.planetsData.Add(ret);

            savedDataController.SaveData();
        }

        return ret;
    }

    public SavedPlanetData GetCurrentPlanetData()
    {
        return GetPlanetData(CurrentPlanetDef.name);
    }

    public SavedPlanetData GetPlanetData(string id)
    {
        // Finds the record or creates it. A new record is saved at once, so any getter may write
        // save data the first time it reaches a planet.
        var ret = savedDataController.SavedData.planetsData.Find(pd => pd.planetId == id);
        if (ret == null)
        {
            if (id == defaultPlanet.name)
                ret = MigrateOldData();
            else
            {
                ret = new SavedPlanetData();
                ret.planetId = id;
                savedDataController.SavedData.planetsData.Add(ret);
                savedDataController.SaveData();
            }
        }

        return ret;
    }

    public void SetCurrentPlanetSeen()
    {
        GetCurrentPlanetData().seen = true;
        savedDataController.SaveData();
    }

    public void SetPlanetUnlockedPopupSeen(PlanetDef planet)
    {
        GetPlanetData(planet.name).newPopupSeen = true;
        savedDataController.SaveData();
    }

    public void ResetData()
    {
        savedDataController.ResetData();
        onCurrenciesChanged.Invoke("resetData", 0);
        onUpgradesChanged.Invoke();
        onLevelChanged.Invoke();
        UpdateIdle();
        // Quit rebuilds the core game from the reset data.
        Quit();
    }

    public long GetPlayerLevel()
    {
        return GetCurrentPlanetData().level;
    }

    public long GetNextLevel()
    {
        return GetPlayerLevel() + 1;
    }

    void PlayerLevelInc(long newScore)
    {
        // Walks forward from the next level while the score is beyond each level's distance and
        // adds up the rewards. For example, at level 3 with score 1200 and distances 500, 1000 and
        // 1500 for levels 4, 5 and 6, the new level is 6, and the rewards of levels 4, 5 and 6 are
        // summed.
        PendingLevelUp = new LevelUp
        {
            prevLevel = GetPlayerLevel(),
        };
        long nextLevel = GetPlayerLevel() + 1;
        PendingLevelUp.rewards = coreGame.def.GetLevelReward(nextLevel);
        float nextLevelDist = coreGame.def.GetDistLevel(nextLevel);
        while (newScore > nextLevelDist)
        {
            nextLevel++;
            nextLevelDist = coreGame.def.GetDistLevel(nextLevel);
            var add = coreGame.def.GetLevelReward(nextLevel);
            PendingLevelUp.rewards.count += add.count;
        }

        PendingLevelUp.newLevel = nextLevel;
    }

    public void ApplyLevelUp()
    {
        // Sets ads to true even when nothing is pending.
        ads = true;
        if (PendingLevelUp == null)
            return;
        GetCurrentPlanetData().level = PendingLevelUp.newLevel;
        savedDataController.SavedData.inventory.AddReward(PendingLevelUp.rewards);
        savedDataController.SaveData();
        onLevelChanged.Invoke();
        onCurrenciesChanged.Invoke("levelUpRewards", PendingLevelUp.rewards.count);
        // The level difference lets CheckNewSkins compare unlock states before and after this
        // level-up.
        CheckNewSkins(PendingLevelUp.newLevel - PendingLevelUp.prevLevel);
        PendingLevelUp = null;
    }

    public float GetTargetDist()
    {
        // The distance to beat for the current level; OnGameEnded compares the score against it.
        return coreGame.def.GetDistLevel(GetPlayerLevel());
    }

    public void DoubleLevelUp(Action cb)
    {
        // Only reward_game_end is set, so Ads_Method("1") doubles the level-up rewards.
        reward_game = false;
        level_game = false;
        reward_game_end = true;
        idle_game = false;
        adController.DoActionWithRewardedAd(() =>
        {
            // cb runs in both callbacks; only the first callback doubles the rewards first.
            PendingLevelUp.rewards.count *= 2;
            PendingLevelUp.doubled = true;
            cb();
        }, cb);
    }
    void WinCurrencies(long count, string reason)
    {
        savedDataController.SavedData.inventory.AddReward(SavedDataTUType.CURRENCY, count);
        savedDataController.SaveData();
        onCurrenciesChanged.Invoke(reason, count);
    }

    public long GetCurrencies()
    {
        return savedDataController.SavedData.inventory.GetCount(SavedDataTUType.CURRENCY);
    }

    void FixedNegativCurrency()
    {
        var old = GetCurrencies();
        if (old < 0)
        {
            // Long arithmetic. For example, old = -1 gives -1 - int.MinValue = 2147483647, plus
            // int.MaxValue = 4294967294.
            var newVal = int.MaxValue + (old - int.MinValue);
            Debug.LogWarningFormat("Currency was negative : {0} , fixing to {1}", old, newVal);
            savedDataController.SavedData.inventory.SetCount(SavedDataTUType.CURRENCY, newVal);
            savedDataController.SaveData();
        }
    }

    void UpdateIdle()
    {
        var levels = GetCurrentLevelsHandler();
        // Idle duration limits come from the core definition, while the earning rate comes from
        // the current idle level.
        var conf = new IdleConf
        {
            minIdleDurationSeconds = coreGame.def.minIdleDurationSeconds,
            maxIdleDurationSeconds = coreGame.def.maxIdleDurationSeconds,
            rewardsPerMinute = levels.IdleLevel.levelDef.rewardsPerMinute
        };
        idleController.SetConf(conf);
    }

    public void DoubleIdleRewards(Action cb)
    {
        reward_game = false;
        level_game = false;
        reward_game_end = false;
        // Only idle_game is set, so Ads_Method("1") doubles the idle rewards.
        idle_game = true;
        adController.DoActionWithRewardedAd(() =>
        {
            idleController.DoubleRewards();
            cb();
        }, cb);
    }

    public void ApplyPendingGameResult()
    {
        // Pays the pending result without clearing it; only Reset clears PendingGameResult.
        if (PendingGameResult == null)
            return;
        WinCurrencies(PendingGameResult.currencyWon, "gameRewards");
    }

    public void DoubleGameResult(Action cb)
    {
        // Only reward_game is set, so Ads_Method("1") doubles the game reward.
        reward_game = true;
        level_game = false;
        reward_game_end = false;
        idle_game = false;
        adController.DoActionWithRewardedAd(() =>
        {
            PendingGameResult.currencyWon *= 2;
            PendingGameResult.doubled = true;
            cb();
        }, cb);
    }



    /// <summary>
    /// deltaLevel shifts the level of the planet named in the condition, not the current planet.
    /// For example, with MIN_LEVEL 5 and a level of 6 after a gain of 2, delta -2 gives 4, which is
    /// locked, while 0 gives 6, which is unlocked. MIN_TARGETS ignores the delta, and unknown types
    /// return false.
    /// </summary>
    public bool IsUnlocked(UnlockCondition unlockCondition, long deltaLevel=0)
    {
        switch (unlockCondition.type)
        {
            case UnlockConditionType.MIN_LEVEL:
                return (GetPlanetData(unlockCondition.planetId).level + deltaLevel)>= (int)unlockCondition.value;
            case UnlockConditionType.MIN_TARGETS:
                return GetPlanetData(unlockCondition.planetId).unlockedTargets.Count >= (int)unlockCondition.value;
            case UnlockConditionType.UNLOCKED:
                return true;
        }

        return false;
    }
    
    void CheckNewSkins(long deltaLevel)
    {
        // Because the delta affects only MIN_LEVEL conditions, only level-gated skins can be
        // marked as new here.
        CheckNewTexturesSkins( deltaLevel);
        CheckNewFoldsSkins(deltaLevel);

    }

    public bool HasAnyNewSkin()
    {
        return newFoldSkins.Count + newTextures.Count > 0;
    }

    public void ClearAllNew()
    {
        ClearNewFolds();
        ClearNewTextures();
    }

    public PlaneFoldDef CurrentFolding
    {
        get { return currentFolding;}
        set
        {
            // The value must not be null, because its name is stored. The texture is applied again
            // after the fold skin whenever one is set.
            currentFolding = value;
            savedDataController.SavedData.currentPlaneFolding = currentFolding.name;
            savedDataController.SaveData();
            coreGame.plane.SetFoldSkin(currentFolding);
            if(CurrentTexture != null)
                coreGame.plane.SetTextureSkin(currentTexture);
            onPlaneFoldingChanged.Invoke();
        }
    }

    public void InitCurrentFolding()
    {
        // Restores the saved fold by name and falls back to the first fold when none is saved or
        // the name is not found. Each assignment also saves again.
        if (CurrentFolding == null)
        {
            if (!string.IsNullOrEmpty(savedDataController.SavedData.currentPlaneFolding))
                CurrentFolding = coreGame.def.planeFoldings.Find(s => s.name == savedDataController.SavedData.currentPlaneFolding);
            if (CurrentFolding == null)
                CurrentFolding = coreGame.def.planeFoldings[0];
        }
    }

    public bool IsFoldingUnlocked(PlaneFoldDef fold)
    {
        return IsUnlocked(fold.unlockCondition);
    }

    void CheckNewFoldsSkins(long deltaLevel)
    {
        foreach (var foldDef in coreGame.def.planeFoldings)
        {
            // A fold counts as new when it was locked at the level before the level-up, is
            // unlocked now and is not already listed.
            if (!IsUnlocked(foldDef.unlockCondition, -deltaLevel) && IsUnlocked(foldDef.unlockCondition) && !newFoldSkins.Contains(foldDef))
                newFoldSkins.Add(foldDef);
        }
    }

    public bool IsNew(PlaneFoldDef fold)
    {
        return newFoldSkins.Contains(fold);
    }

    public void RemoveNew(PlaneFoldDef fold)
    {
        if (newFoldSkins.Contains(fold))
            newFoldSkins.Remove(fold);
    }

    public void ClearNewFolds()
    {
        newFoldSkins.Clear();
    }

    public PlaneTextureDef CurrentTexture
    {
        get => currentTexture;
        set
        {
            // The value must not be null, because its name is stored and saved at once.
            currentTexture = value;
            savedDataController.SavedData.currentPlaneTexture = currentTexture.name;
            savedDataController.SaveData();
            coreGame.plane.SetTextureSkin(currentTexture);
            onPlaneTextureChanged.Invoke();
        }
    }

    public void InitCurrentTexture()
    {
        // Restores the saved texture by name and falls back to the first texture when it is
        // missing.
        if (CurrentTexture == null)
        {
            if (!string.IsNullOrEmpty(savedDataController.SavedData.currentPlaneTexture))
                CurrentTexture = coreGame.def.planeTextures.Find(s => s.name == savedDataController.SavedData.currentPlaneTexture);
            if (CurrentTexture == null)
                CurrentTexture = coreGame.def.planeTextures[0];
        }
    }

    public bool IsTextureUnlocked(PlaneTextureDef texture)
    {
        return IsUnlocked(texture.unlockCondition);
    }

    void CheckNewTexturesSkins(long deltaLevel)
    {
        foreach (var textureDef in coreGame.def.planeTextures)
        {
            // Same rule as for folds: locked before the level gain, unlocked now and not yet
            // listed.
            if (!IsUnlocked(textureDef.unlockCondition, -deltaLevel) && IsUnlocked(textureDef.unlockCondition) && !newTextures.Contains(textureDef))
                newTextures.Add(textureDef);
        }
    }

    public bool IsNew(PlaneTextureDef texture)
    {
        return newTextures.Contains(texture);
    }

    public void RemoveNew(PlaneTextureDef texture)
    {
        if (newTextures.Contains(texture))
            newTextures.Remove(texture);
    }

    public void ClearNewTextures()
    {
        newTextures.Clear();
    }

    public void OnIapBought(string productId)
    {
        Debug.Log("Iap bought " + productId);
        // Only the no-ad product is handled; any other product ID is only logged.
        if (productId == coreGame.def.noAdProductId)
        {
            // The no-ad state is the NO_AD inventory count set to 1, and the banner is then
            // hidden.
            savedDataController.SavedData.inventory.SetCount(SavedDataTUType.NO_AD, 1);
            savedDataController.SaveData();
            onIapPurchase.Invoke();
            UniqueInstance<PPPAdsController>.Instance.HideBanner();
        }
    }

    public void Rich()
    {
        // The event reports 0 instead of the amount added, so listeners only refresh.
        savedDataController.SavedData.inventory.AddReward(SavedDataTUType.CURRENCY, 100000);
		savedDataController.SaveData();
        onCurrenciesChanged.Invoke("debugRich", 0);
    }
	
	public void RichMax()
    {
        // Adds int.MaxValue on top of the current balance.
        savedDataController.SavedData.inventory.AddReward(SavedDataTUType.CURRENCY, int.MaxValue);
		savedDataController.SaveData();
        onCurrenciesChanged.Invoke("debugRich", 0);
    }
	
	public void Poor()
    {
        savedDataController.SavedData.inventory.SetCount(SavedDataTUType.CURRENCY, 0);
		savedDataController.SaveData();
        onCurrenciesChanged.Invoke("debugPoor", 0);
    }

    public void TestVideoAd()
    {
        adController.DoActionWithAd(() =>
        {
        });
    }

    public void TestRewardedVideoAd()
    {
        adController.DoActionWithRewardedAd(()=>
        {
        }, () =>
        {
        });
    }

    public void DebugLevelUp()
    {
        // Raises the level directly, with no rewards and no new-skin check, and then quits to
        // rebuild the game.
        GetCurrentPlanetData().level++;
        savedDataController.SaveData();
        onLevelChanged.Invoke();
        onCurrenciesChanged.Invoke("debugLevelUp", 0);
        Quit();
    }

    public void DebugLevelUpReady()
    {
        // Prepares a one-level-up result with the next level's reward, skipping the distance check
        // in PlayerLevelInc.
        PendingLevelUp = new LevelUp
        {
            prevLevel = GetPlayerLevel(),
        };
        PendingLevelUp.newLevel = PendingLevelUp.prevLevel+1;
        long nextLevel = GetPlayerLevel() + 1;
        PendingLevelUp.rewards = coreGame.def.GetLevelReward(nextLevel);
    }

    public void UnlockAllTargets()
    {
        // Reuses OnReachTarget, so each target is stored once and the data is saved after each
        // one.
        foreach (var target in coreGame.targets)
        {
            OnReachTarget(target);
        }
    }

    public bool ShouldAskRate()
    {
        // rateAskedLevel -2 means the rating was accepted (see RateAccepted) and the player is
        // never asked again. -1 uses askRateMinLevel. Any other value adds askRateAgainDeltaLevel;
        // for example, asked at 10 with a delta of 5 asks again from level 15.
        if (savedDataController.SavedData.rateAskedLevel == -2)
            return false;
        long nextLevel = savedDataController.SavedData.rateAskedLevel != -1 ? savedDataController.SavedData.rateAskedLevel + coreGame.def.askRateAgainDeltaLevel : coreGame.def.askRateMinLevel;
        return GetPlayerLevel() >= nextLevel;
    }

    public void RateAsked()
    {
        savedDataController.SavedData.rateAskedLevel = GetPlayerLevel();
        savedDataController.SaveData();
    }

    public void RateAccepted()
    {
        savedDataController.SavedData.rateAskedLevel = -2;
        savedDataController.SaveData();
    }

    public void Test()
    {
      

            // Logs the name of every active GameObject at error level.
            allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];

            foreach (GameObject item in allObjects)
            {
                Debug.LogError(item.gameObject.name);
            }

    }

    private void CollectComponents(GameObject obj)
    {
        foreach (var item in obj.GetComponents<Component>())
        {
            // Appends every component of obj to comList; the list is never cleared here, so it
            // grows with each call.
            comList.Add(item);
        }
       
    }

    /// <summary>
    /// Set to true by ApplyLevelUp and Ads_Method, and set to false after a free level upgrade.
    /// </summary>
    public bool ads=true;
    public void Ads_Method(string watched)
    {
        // "0" applies the normal result and quits the game-over screen. "1" doubles according to
        // whichever mode flag the last ad request set. Any other value does nothing.
        if (watched=="0")
        {
            ads = true;
            UIGameOver.instance.ApplyAndQuit();
        }
        if (watched=="1")
        {
             ads = true;
            if (level_game)
            {
                level_upgrade();
            }
            if (reward_game)
            {
                PendingGameResult.currencyWon *= 2;
                PendingGameResult.doubled = true;
                UIGameOver.instance.ApplyAndQuit();
            }
            if (reward_game_end)
            {
                // The doubled level-up is applied at once and then Quit rebuilds the game.
                PendingLevelUp.rewards.count *= 2;
                PendingLevelUp.doubled = true;
                ApplyLevelUp();
                Quit();
            }
            if (idle_game)
            {
                Debug.LogError("离线123");
                // Doubles the idle rewards through the idle controller and then quits.
                idleController.DoubleRewards();
                Quit();
                Debug.LogError("离线456");
            }
        }
       

    }
    public SavedDataTUType type;
    public bool level_game;
    public bool reward_game;
    Transform upgradeButtonsParent;
    int selectedUpgradeIndex;
    public void level_upgrade()
    {
        // Depends on Upgrade having stored the button parent and the selected index earlier; the
        // upgrade type comes from that button.
        var level = GetCurrentLevelsHandler().GetLevel(upgradeButtonsParent.GetChild(selectedUpgradeIndex).GetComponent<UIUpgradeButton>().type);
        NextFreeUpgrade();
        DoUpgrade(level);
        ads = false;
    }
    public bool reward_game_end;
    public void testss(int index)
    {
        // Saves index as the selected one when that child is the currently selected UI object.
        if (EventSystem.current.currentSelectedGameObject.transform.parent.GetChild(index)== EventSystem.current.currentSelectedGameObject.transform)
        {
            selectedUpgradeIndex = index;
        }
    }
    private void SelectLevelRewardGameType(int index)
    {
        // Leaves exactly one entry true. index must be inside the list, or the assignment throws.
        for (int i = 0; i < levelRewardGameTypes.Count; i++)
        {
            levelRewardGameTypes[i] = false;
        }
        levelRewardGameTypes[index] = true;
        Debug.LogError(levelRewardGameTypes[index]);
    }
    public bool idle_game;
    public bool ads_bool()
    {
        // Asks the Android activity's hasVideoAds method on each call, so it needs the activity
        // fetched in Start.
        return currentActivity.Call<bool>("hasVideoAds");
    }

    AndroidJavaObject currentActivity;
    AndroidJavaClass unityPlayer;

    public void Android(string method)
    {
        // Calls any activity method with this name that takes no arguments.
        currentActivity.Call(method);

    }

    /// <summary>
    /// The arguments are a reason string and the signed amount changed; debug and reset calls pass
    /// 0.
    /// </summary>
    public class CurrencyChangeEvent : UnityEvent<string, long>
    {
        
    }

    System.Action CB;
}
