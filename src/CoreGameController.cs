/*
 * Runs one round of play. Reset prepares the targets, balloon, plane, camera, scorer and world for
 * a planet and its levels. Before launch, Update swings the launch-force gauge and aims the plane,
 * and press or release input calls Go to launch. After launch, pressing blows on a limited time
 * budget counted in FixedUpdate, dragging rotates the plane, and Update ends the round once the
 * plane collides. Reaching a target or the balloon releases its trigger zone, raises an event,
 * spawns a wind zone and starts the camera's unlock highlight. Pause events set the time scale,
 * and Awake publishes a static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Vibration;
using TORVEVIK.UnityToolkit.Pooling;

public class CoreGameController : MonoBehaviour
{

    public enum EndReason { WIN, LOSE_WRONG_COLOR, LOSE_TIMEOUT }

    public PauseController pauseController;
    [SerializeField]
    public CoreGameDef def;
    [SerializeField]
    public CamFollower cam;
    [SerializeField]
    public Transform instanceCont;
    [SerializeField]
    public Transform spawnPoint;
    [SerializeField]
    public Transform launchDirection;
    [SerializeField]
    public Transform launchArrow;
    [SerializeField]
    public Transform launchForce;
    [SerializeField]
    public World world;
    [SerializeField]
    public Plane plane;
    [SerializeField]
    public Animator dudeAnimator;
    [SerializeField]
    public DistanceScorer distanceScorer;
    [SerializeField]
    public TargetCollider targetZonePrefab;
    [SerializeField]
    public LocalWind windZonePrefab;
    [SerializeField]
    public TargetPos[] targets;

    [SerializeField]
    float minLaunchForceScreenRadius;
    [SerializeField]
    float maxLaunchForceScreenRadius;
    [SerializeField]
    float launchZPlane;

    [SerializeField]
    TargetPos balloonPrefab;
    [SerializeField]
    float balloonForceRatio = 1;
    [SerializeField]
    float balloonMinAltitude;
    [SerializeField]
    float balloonMaxAltitude;

    [Header("Events")]
    [HideInInspector]
    public UnityEvent OnGameEnded;
    [HideInInspector]
    public TargetReachedEvent OnReachTarget = new TargetReachedEvent();
    [HideInInspector]
    public TargetReachedEvent OnReachBalloon = new TargetReachedEvent();
    [HideInInspector]
    public UnityEvent onGameStarted;
    [HideInInspector]
    public UnityEvent onPerfectLaunch;

    float timeStart;
    float timeEnd;

    Vector2 downPos;
    float launchForcePhase;
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one exposed.
    /// </summary>
    public static CoreGameController instance;

    public int Score
    {
        get
        {
            // Zero before launch; otherwise distance times distanceToScore, truncated, so 123.7 at
            // a factor of 10 gives 1237.
            if (!Started) return 0;
            return (int)(distanceScorer.Distance * def.distanceToScore);
        }
    }

    public class TargetReachedEvent : UnityEvent<TargetPos>
    {

    }

    Vector3 launchAngle = Vector3.zero;

    public bool TimeStarted { get; private set; }
    public bool Started { get; private set; }
    public bool GameOver { get; private set; }
    public float BlowRemainingTime { get; private set; }
    public float BlowMaxTime { get; private set; }
    public bool Aiming { get; private set; }
    public bool HasTurned { get; private set; }
    public bool PerfectLaunch { get; private set; }
    public float GameTime
    {
        get
        {
            // Frozen at the end time once the round is over.
            if (GameOver) return timeEnd - timeStart;
            else if (!TimeStarted) return 0;
            return Time.time - timeStart;
        }
    }

    public LevelsHandler CurrentLevels { get; private set; }
    public PlanetDef CurrentPlanet { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public void InitForCurrentPlanet()
    {
        // FindObjectsOfType returns only active objects, so inactive targets are left out.
        targets = FindObjectsOfType<TargetPos>();
    }

    #region Pause
    public void Start()
    {
        pauseController.onGamePaused.AddListener(OnGamePaused);
        pauseController.onGameResumed.AddListener(OnGameResumed);
    }

    public void Quit()
    {
        pauseController.StopGame();
    }

    public bool Playable()
    {
        return !GameOver && !pauseController.Paused;
    }

    void OnGamePaused()
    {
        Time.timeScale = 0f;
    }

    void OnGameResumed()
    {
        Time.timeScale = 1f;
    }
    #endregion

    public void Clean()
    {
        // Pooled children are released first, then any direct children still under the container.
        PoolsManager.ReleaseAllPooledChildren(instanceCont);
        foreach (Transform child in instanceCont)
        {
            PoolsManager.ReleaseObject(child.gameObject);
        }
    }

    public void ChangeLevels(LevelsHandler levels)
    {
        // Levels cannot change once the plane has launched.
        if (!Started)
            CurrentLevels = levels;
    }

    public void Reset(PlanetDef planet, LevelsHandler levels,
        List<string> unlockedTargets, PlaneFoldDef planeFolding, PlaneTextureDef planeTexture)
    {
        CurrentPlanet = planet;
        CurrentLevels = levels;
        GameOver = false;
        Started = false;
        Aiming = false;
        PerfectLaunch = false;

        // Clearing first releases the previous round's zones, winds and balloon before new ones
        // are spawned; the zero delta centers the aim.
        Clean();
        Time.timeScale = 1f;
        RefreshLaunchDirection(Vector2.zero);

        InitTargets(unlockedTargets);
        InitBalloon();

        dudeAnimator.SetTrigger("idle");
        dudeAnimator.SetTrigger("charge");

        // Set true so the gauge starts swinging at once.
        Aiming = true;

        // A StartPos placed in the scene overrides the spawn point for this round.
        var startPos = FindObjectOfType<StartPos>();
        if (startPos != null)
        {
            spawnPoint.transform.position = startPos.transform.position;
            spawnPoint.transform.rotation = startPos.transform.rotation;
        }

        plane.transform.position = spawnPoint.position;
        plane.transform.rotation = spawnPoint.rotation;
        // The plane is placed and reset before cam.Reset, which reads the plane's gravity and
        // forward directions.
        plane.Reset(def, CurrentPlanet);
        plane.SetFoldSkin(planeFolding);
        plane.SetTextureSkin(planeTexture);
        cam.Reset();
        distanceScorer.Reset(def);
        world.Reset();

        HasTurned = false;
        // The blow budget comes from the current blow level and is refilled each round.
        BlowMaxTime = CurrentLevels.BlowLevel.levelDef.blowTime;
        BlowRemainingTime = BlowMaxTime;
        AppController.instance.ads = false;
    }

    public void InitTargets(List<string> unlockedTargets)
    {
        foreach (var target in targets)
        {
            // Targets not yet unlocked get a trigger zone; unlocked ones only get their wind zone.
            if (!unlockedTargets.Contains(target.name))
            {
                var zone = PoolsManager.InstantiatePrefab<TargetCollider>(targetZonePrefab, instanceCont);
                // The lambda captures this zone, so the handler knows which zone fired.
                zone.OnReached.AddListener(() => OnTargetReached(zone));
                zone.Setup(target);
                zone.gameObject.SetActive(true);
            }
            else
            {
                InstanciateTargetWind(target);
            }
        }
    }

    public void InitBalloon()
    {
        var balloon = PoolsManager.InstantiatePrefab<TargetPos>(balloonPrefab, instanceCont);
        // Random point on a sphere around the world at ground height plus a random altitude, with
        // up pointing away from the center.
        balloon.transform.position = world.transform.position + Random.onUnitSphere
            * (def.groundHeight + Random.Range(balloonMinAltitude, balloonMaxAltitude));
        balloon.transform.up = balloon.transform.position - world.transform.position;
        balloon.gameObject.SetActive(true);

        var zone = PoolsManager.InstantiatePrefab<TargetCollider>(targetZonePrefab, instanceCont);
        zone.OnReached.AddListener(() => OnBalloonReached(zone));
        zone.Setup(balloon);
        zone.gameObject.SetActive(true);
    }

    void OnBalloonReached(TargetCollider balloonCollider) // target container (trigger)
    {
        Debug.Log("Balloon reached");
        var pos = balloonCollider.pos;
        // The zone is released before the event fires, with its TargetPos kept in pos.
        PoolsManager.ReleaseObject(balloonCollider.gameObject);
        OnReachBalloon.Invoke(pos);
        InstanciateTargetWind(pos, balloonForceRatio);
        cam.ShowUnlockTargeto(pos);
    }

    void InstanciateTargetWind(TargetPos target, float forceRatio = 1)
    {
        var wind = PoolsManager.InstantiatePrefab<LocalWind>(windZonePrefab, instanceCont);
        TargetCollider.Align(wind.transform, target);
        // Scale is reset because pooled objects can come back with an old scale; regular targets
        // use a force ratio of 1.
        wind.transform.localScale = Vector3.one;
        wind.gameObject.SetActive(true);
        wind.force *= forceRatio;
    }

    void OnTargetReached(TargetCollider zone) // target container (trigger)
    {
        var pos = zone.pos;
        PoolsManager.ReleaseObject(zone.gameObject);
        OnReachTarget.Invoke(pos);
        InstanciateTargetWind(pos);
        cam.ShowUnlockTargeto(pos);
    }

    public void Go()
    {
        if (Started)
            return;

        // Launching needs a gauge value above zero.
        if (LaunchForceRatio <= 0) return;

        Time.timeScale = 1f;

        timeStart = Time.time;
        // Launch min 0.5, max 1.5 and gauge 0.8 give 1.3; if perfectLaunchMinRatio is 1.2 this is
        // a perfect launch, and the ratio is replaced by perfectLaunchOverrideRatio.
        var launchForceRatio = Mathf.Lerp(def.launchForceRatioMin, def.launchForceRatioMax, LaunchForceRatio);
        PerfectLaunch = launchForceRatio >= def.perfectLaunchMinRatio;

        onGameStarted.Invoke();

        Started = true;
        pauseController.StartGame();

        if (PerfectLaunch)
        {
            VibrationManager.Vibrate(VibrationManager.VibrationType.BIG);
            onPerfectLaunch.Invoke();
            launchForceRatio = def.perfectLaunchOverrideRatio;
        }

        plane.Go(CurrentLevels, launchDirection.transform.rotation, launchForceRatio, PerfectLaunch);
        dudeAnimator.SetTrigger("launch");
    }

    public void DownAction(Vector2 mousPos)
    {
        // A press before launch fires at once with the current gauge and aim, and Aiming is then
        // cleared so the release does not launch a second time.
        Aiming = true;
        if (!Started)
        {
            Go();
            Aiming = false;
        }
        else
            plane.Blowing = true;

        downPos = mousPos;
    }

    public void StayAction(Vector2 mousPos)
    {
        if (!Started)
        {
            return;
        }

        // The drag offset is shifted by 0.5 on each axis before it reaches plane.Rotate, so no
        // drag sends (0.5, 0.5).
        var delta = mousPos - downPos;
        delta.x += .5f;
        delta.y += .5f;

        plane.Rotate(delta);
        if (plane.Started)
            HasTurned = true;
    }

    public void UpAction(Vector2 mousPos)
    {
        if (Started)
        {
            // After launch, release stops blowing; before launch, release while aiming sets the
            // direction from the drag and launches.
            if (plane.Blowing)
                plane.Blowing = false;
        }
        else if (Aiming)
        {
            RefreshLaunchDirectionMousePos(mousPos);
            Go();
        }
        Aiming = false;
    }

    public void FixedUpdate()
    {
        // In FixedUpdate, Time.deltaTime is the fixed step, so the budget can dip just below zero
        // before the next step stops blowing.
        if (plane.Blowing)
        {
            if (BlowRemainingTime > 0)
            {
                BlowRemainingTime -= Time.deltaTime;
            }
            else
            {
                plane.Blowing = false;
            }
        }
    }

    public void Update()
    {
        if (pauseController.Paused)
            return;

        if (GameOver)
            return;

        if (!Started)
        {
            UpdateLaunchForce();
            plane.UpdateLaunchDirection(launchDirection.transform.rotation);
        }
        else
        {
            // Checked every frame after launch; EndGame sets GameOver, and the early return then
            // stops further calls.
            if (plane.Collided)
            {
                EndGame();
            }
        }
    }

    private void EndGame()
    {
        GameOver = true;
        timeEnd = Time.time;
        OnGameEnded.Invoke();
    }

    public void Blow()
    {
        plane.Blow();
    }

    private float GetLaunchForce()
    {
        // The phase grows every frame before launch, and PingPong sweeps 0 to 1 and back over
        // twice launchForceMoveDuration: duration 1 and phase 1.3 give 0.7.
        launchForcePhase += Time.deltaTime / def.launchForceMoveDuration;

        if (Aiming)
        {
            return Mathf.PingPong(launchForcePhase, 1);
        }
        else
            return 0;
    }

    void UpdateLaunchForce()
    {
        LaunchForceRatio = GetLaunchForce();

        // The gauge bar is scaled on y to show the current force.
        launchForce.localScale = new Vector3(1, LaunchForceRatio, 1);
    }

    public float LaunchForceRatio { get; private set; }

    private void RefreshLaunchDirectionMousePos(Vector2 lastPos)
    {
        var delta = lastPos - downPos;
        RefreshLaunchDirection(delta);
    }

    private void RefreshLaunchDirection(Vector2 delta)
    {
        // Horizontal drag is clamped to ±0.5, then times twice yLaunchAngleMax, giving
        // ±yLaunchAngleMax degrees of yaw: max 30 and drag 0.25 give 15.
        launchAngle.y = Mathf.Clamp(delta.x, -.5f, .5f) * def.yLaunchAngleMax * 2;

        launchDirection.transform.localRotation = Quaternion.Euler(launchAngle);
    }
}
