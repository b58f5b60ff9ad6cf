/*
 * Keeps a camera rig on the plane and, from the plane's altitude, blends its rotation from a view
 * behind the plane toward looking down. It also eases the camera's local distance toward a target
 * and tunes skybox exposure, far clip and fog from altitude and distance to the world center.
 * While `animated` is set, Update stops driving the camera's local position so a coroutine can own
 * the pose. The unlock coroutine freezes scaled time, shows a target view with an animated field
 * of view, then restores the pose. The game-over coroutine moves the camera to a fixed pose after
 * the plane collides. Start must run before Reset, because Reset restores the local rotation
 * captured in Start.
 */
using System.Collections;
using System.Collections.Generic;
using TORVEVIK.UnityToolkit;
using UnityEngine;

public class CamFollower : MonoBehaviour
{
    [SerializeField]
    Transform worldCenter;
    [SerializeField]
    Plane plane;
    [SerializeField]
    public Camera cam;

    [SerializeField]
    float maxRotAngle;
    [SerializeField]
    float lookDownAltitude;
    [SerializeField]
    float minDownRatio;
    [SerializeField]
    float maxDownRatio;

    [SerializeField]
    float startDist;
    [SerializeField]
    float groundDist;
    [SerializeField]
    float maxAirDist;
    [SerializeField]
    float maxDistChangeSpeed;

    /// <summary>
    /// Recomputed at the top of every Update from altitude, so it always lies in [0,1].
    /// </summary>
    float ratio; // ratio based on last altitude
    float rotRatio;
    [SerializeField]
    Vector3 delta;
    [SerializeField]
    Material skyboxCam;
    [SerializeField]
    float groundSkyboxAirThick;
    [SerializeField]
    float skySkyboxAirThick;

    /// <summary>
    /// While true, Update leaves the camera's local position alone; rotation, skybox, clip and fog
    /// still update.
    /// </summary>
    bool animated = false; // Camera is affected by another anim

    [Header("Unlock anim")]
    [SerializeField]
    float unlockTargetAnimDuration;
    [SerializeField]
    float unlockMaxFov;
    [SerializeField]
    AnimationCurve unlockCurve;

    [Header("Gameover anim")]
    [SerializeField]
    float gameoverAnimDuration;
    [SerializeField]
    Transform gameOverPos;
    [SerializeField]
    AnimationCurve gameoverCurve;

    [Header("Optims")]
    [SerializeField]
    float groundFarClip;
    [SerializeField]
    float airFarClip;
    [SerializeField]
    float fogLen;
    [SerializeField]
    string smallObjLayerName;
    [SerializeField]
    float smallObjCullDist;


    /// <summary>
    /// The camera's current local z distance, kept between frames so it can move at most
    /// maxDistChangeSpeed units per second.
    /// </summary>
    float lastDist;
    Quaternion initCamRotation;

    public void Start()
    {
        // Captured before any animation changes it, so Reset can put the camera back.
        initCamRotation = cam.transform.localRotation;
        plane.onCollided.AddListener(OnPlaneCollided);

        // layerCullDistances holds one entry per layer (32), and a zero entry means the far clip
        // plane is used, so only the named layer is culled early, at smallObjCullDist.
        int smallObjLayerId = LayerMask.NameToLayer(smallObjLayerName);
        float[] distances = new float[32];
        distances[smallObjLayerId] = smallObjCullDist;
        cam.layerCullDistances = distances;
    }

    public void Reset()
    {
        StopAllCoroutines();
        // Snaps straight to the target rotation instead of using RotateTowards, so a new round
        // does not sweep from the previous orientation.
        transform.rotation = GetTargetRotation(GetAltitudeRatio());
        cam.transform.localRotation = initCamRotation;
        animated = false;
        lastDist = startDist;
    }

    void Update()
    {
        ratio = GetAltitudeRatio();
        transform.position = plane.transform.position;
        // Turns at most maxRotAngle degrees per second toward the altitude-based target.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, GetTargetRotation(ratio), maxRotAngle * Time.deltaTime);
        if (!animated)
        {
            float targetDist;
            // Before launch the camera holds startDist.
            if (!plane.Started)
                targetDist = startDist;
            else
                targetDist = Mathf.Lerp(groundDist, maxAirDist, ratio);
            float camPos = lastDist;
            // Steps toward the target without overshooting: lastDist 10, target 16, speed 20, dt
            // 0.1 gives moveDelta min(2,6)=2 and camPos 12.
            if (targetDist != lastDist)
            {
                var camDist = targetDist - lastDist;
                var sign = Mathf.Sign(camDist);
                var moveDelta = Mathf.Min(maxDistChangeSpeed * Time.deltaTime, Mathf.Abs(camDist));
                camPos = lastDist + moveDelta * sign;
            }

            // delta is a fixed offset added on top of the eased distance.
            cam.transform.localPosition = new Vector3(0, 0, camPos) + delta;
            lastDist = camPos;
        }

        var distToCenter = (transform.position - worldCenter.position).magnitude;
        skyboxCam.SetFloat("_Exposure", Mathf.Lerp(groundSkyboxAirThick, skySkyboxAirThick, ratio));

        UpdateClipping(distToCenter, ratio);
        UpdateFog(distToCenter);
    }

    void UpdateClipping(float distToCenter, float ratio)
    {
        // Far clip covers the distance to the world center plus an altitude-based margin: distance
        // 100, groundFarClip 50, airFarClip 150 and ratio 0.5 give 200.
        cam.farClipPlane = distToCenter + Mathf.Lerp(groundFarClip, airFarClip, ratio);
    }

    void UpdateFog(float distToCenter)
    {
        // Fog spans a band fogLen wide centered on the distance to the world center: distance 100
        // and fogLen 40 give 80 to 120.
        RenderSettings.fogStartDistance = distToCenter - fogLen * 0.5f;
        RenderSettings.fogEndDistance = distToCenter + fogLen * 0.5f;
    }

    float GetAltitudeRatio()
    {
        // Altitude at or above lookDownAltitude gives 1, and zero or negative altitude gives 0.
        return Mathf.Clamp01(plane.LastAltitude / lookDownAltitude);
    }

    Quaternion GetTargetRotation(float altitudeRatio)
    {
        var gravityDir = plane.GetGravityDir();
        var fwdDir = plane.GetActualForwardDir();

        // Behind-plane looks along the plane's forward with up opposite gravity; look-down faces
        // along gravity with the plane's forward as up.
        var behindPlaneRot = Quaternion.LookRotation(fwdDir, -gravityDir);
        var lookDownRot = Quaternion.LookRotation(gravityDir, fwdDir);

        // Maps the altitude ratio into [minDownRatio, maxDownRatio]: min 0.2, max 0.6 and altitude
        // ratio 0.5 give 0.4.
        rotRatio = minDownRatio + (altitudeRatio * (maxDownRatio - minDownRatio));
        return Quaternion.Lerp(behindPlaneRot, lookDownRot, rotRatio);
    }

    public void ShowUnlockTargeto(TargetPos target)
    {
        // Scaled time stops, so the coroutine advances on unscaledDeltaTime instead.
        Time.timeScale = 0;
        animated = true;
        StartCoroutine(UnlockTargetCoroutine(target));
    }

    IEnumerator UnlockTargetCoroutine(TargetPos target)
    {
        var targetCamPos = target.GetComponentInChildren<TargetCamPos>();
        if(targetCamPos == null)
        {
            Debug.LogWarningFormat("Missing TargetCamPos component in target {0}", target);
        }

        // World pose and field of view are saved so they can be restored when the highlight ends.
        var lastPos = cam.transform.position;
        var lastRot = cam.transform.rotation;
        var lastFOV = cam.fieldOfView;

        // Without a TargetCamPos, the camera sits 20 units along the target's up and looks back
        // down its up axis.
        var targetPos = targetCamPos != null ? targetCamPos.transform.position : target.transform.position + target.transform.up*20;
        var targetRotation = targetCamPos != null ? targetCamPos.transform.rotation : Quaternion.LookRotation(-target.transform.up, target.transform.forward);

        cam.transform.position = targetPos;
        cam.transform.rotation = targetRotation;

        float t = 0;
        while (t < unlockTargetAnimDuration)
        {
            var curveRatio = unlockCurve.Evaluate(t / unlockTargetAnimDuration);
            cam.fieldOfView = Mathf.Lerp(lastFOV, unlockMaxFov, curveRatio);
            // WaitForEndOfFrame still resumes while timeScale is 0, so the loop keeps running.
            yield return new WaitForEndOfFrame();
            t += Time.unscaledDeltaTime;
        }

        cam.transform.position = lastPos;
        cam.transform.rotation = lastRot;
        cam.fieldOfView = lastFOV;

        // Released before time resumes, so Update takes the camera back on the next frame.
        animated = false;
        // A pause during the highlight keeps time stopped; resuming restores it.
        Time.timeScale = PauseController.instance.Paused ? 0 : 1;
        yield return null;

    }

    void OnPlaneCollided()
    {
        // The flag is not cleared here or in the coroutine, so the game-over pose stays until
        // Reset.
        animated = true;
        StartCoroutine(GameOverCoroutine());
    }

    IEnumerator GameOverCoroutine()
    {
        var lastPos = cam.transform.position;
        var lastRot = cam.transform.rotation;
        var endPos = gameOverPos.position;
        var endRot = gameOverPos.rotation;

        float t = 0;
        while (t < gameoverAnimDuration)
        {
            var curveRatio = gameoverCurve.Evaluate(t / gameoverAnimDuration);
            // Vector3.Lerp and Quaternion.Lerp clamp t to [0,1], so curve values outside that
            // range hold the end poses.
            cam.transform.position = Vector3.Lerp(lastPos, endPos, curveRatio);
            cam.transform.rotation = Quaternion.Lerp(lastRot, endRot, curveRatio);
            yield return new WaitForEndOfFrame();
            t += Time.unscaledDeltaTime;
        }
        yield return null;
    }
}
