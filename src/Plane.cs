using UnityEngine;
using UnityEngine.Events;

// The thrown paper plane: held still until Go, then flown by its Rigidbody around the World until
// its first collision.
public class Plane : MonoBehaviour
{
    [SerializeField]
    public Rigidbody body;
    [SerializeField]
    private World world;
    [SerializeField]
    private Transform visualParent;
    [SerializeField]
    private GameObject bestScoreFx;
    [SerializeField]
    private float rollDuration = 1f;

    public UnityEvent onCollided;

    public bool Started { get; private set; }
    public bool Collided { get; private set; }
    public bool Blowing { get; set; }
    public float LastAltitude { get; private set; }

    private CoreGameDef def;
    private LevelsHandler levels;
    private PlaneVisual visual;
    private float flightTime;
    private float rollTime = float.MaxValue;
    private float bank;

    public void Reset(CoreGameDef coreDef, PlanetDef planet)
    {
        def = coreDef;
        Started = false;
        Collided = false;
        Blowing = false;
        body.velocity = Vector3.zero;
        body.isKinematic = true;
        body.useGravity = false;
        LastAltitude = (transform.position - world.transform.position).magnitude - def.groundHeight;
    }

    public void UpdateLaunchDirection(Quaternion direction)
    {
        transform.rotation = direction;
    }

    public void Go(LevelsHandler levels, Quaternion direction, float forceRatio, bool perfect)
    {
        this.levels = levels;
        Started = true;
        flightTime = 0;
        body.isKinematic = false;
        // The throw leaves the launch direction pitched up by xLaunchAngle.
        transform.rotation = direction * Quaternion.Euler(-def.xLaunchAngle, 0, 0);
        body.AddForce(transform.forward * levels.PowerLevel.levelDef.startForce * forceRatio, ForceMode.Impulse);
    }

    private void FixedUpdate()
    {
        if (!Started || Collided)
            return;

        var up = -GetGravityDir();
        var v = body.velocity;
        var along = v - up * Vector3.Dot(v, up);
        var heading = along.normalized;
        var radius = (transform.position - world.transform.position).magnitude;
        var g = CoreGameDef.gravity;
        LastAltitude = radius - def.groundHeight;

        // Gravity, plus the pull that keeps a level flight at its height around the planet: the
        // flight behaves as over flat ground, whatever its speed.
        var force = -up * (g + along.sqrMagnitude / radius);
        // Falling lift: the faster the plane falls, the more the air brakes the fall.
        var fall = Mathf.Max(0, -Vector3.Dot(v, up));
        force += up * g * Mathf.Lerp(def.minFallLiftRatio, def.maxFallLiftRatio, fall / def.liftMaxFallingSpeed);
        if (flightTime < levels.LiftLevel.levelDef.forwardForceDuration)
        {
            // Powered phase: the altitude lift carries the plane up to where the curve fades, while
            // the power level pushes it forward.
            force += up * g * def.groundLiftRatio * def.lifAltitudeCurve.Evaluate(LastAltitude / def.maxLiftAltitude);
            force += heading * levels.PowerLevel.levelDef.forwardForce;
        }

        // Forward push, stronger higher up and tilted down near the ground so that the glide ends.
        var forward = def.constantForwardForce * (1 + LastAltitude * def.forwardGrowAltitudeRatio);
        if (LastAltitude < def.forwardDownMaxAltitude)
            force -= up * forward * def.forwardDownRatio;
        if (Blowing)
            forward += def.blowForce;
        force += heading * forward;

        body.AddForce(force, ForceMode.Acceleration);
        flightTime += Time.fixedDeltaTime;
        transform.rotation = Quaternion.LookRotation(v, up);
    }

    private void Update()
    {
        rollTime += Time.deltaTime;
        var roll = rollTime < rollDuration ? 360f * rollTime / rollDuration : 0f;
        visualParent.localRotation = Quaternion.Euler(0, 0, roll - bank);
        bank = 0;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!Started || Collided)
            return;

        Collided = true;
        Blowing = false;
        body.velocity = Vector3.zero;
        body.isKinematic = true;
        onCollided.Invoke();
    }

    public void Rotate(Vector2 delta)
    {
        // delta is the drag plus 0.5 on each axis: 0.5 (no drag) is the middle of each angle range.
        var yaw = Mathf.Lerp(def.blowMinAngleY, def.blowMaxAngleY, delta.x) * Time.deltaTime;
        var pitch = Mathf.Lerp(def.blowMinAngleX, def.blowMaxAngleX, delta.y) * Time.deltaTime;
        body.velocity = Quaternion.AngleAxis(yaw, -GetGravityDir()) * Quaternion.AngleAxis(-pitch, transform.right) * body.velocity;
        bank = Mathf.Lerp(def.blowMinVisualAngleY, def.blowMaxVisualAngleY, delta.x);
    }

    public void Blow()
    {
        body.AddForce(GetHeading() * def.blowForce, ForceMode.Impulse);
    }

    public void StartRoll()
    {
        rollTime = 0;
    }

    public void PlayBestScoreFx()
    {
        // The effect's particle system plays when its object is (re)activated.
        if (bestScoreFx != null)
        {
            bestScoreFx.SetActive(false);
            bestScoreFx.SetActive(true);
        }
    }

    public Vector3 GetGravityDir()
    {
        return (world.transform.position - transform.position).normalized;
    }

    private Vector3 GetHeading()
    {
        var up = -GetGravityDir();
        var v = body.velocity;
        return (v - up * Vector3.Dot(v, up)).normalized;
    }

    public Vector3 GetActualForwardDir()
    {
        return body.velocity.sqrMagnitude > 0 ? body.velocity.normalized : transform.forward;
    }

    public void SetFoldSkin(PlaneFoldDef fold)
    {
        if (visual != null)
            Destroy(visual.gameObject);
        visual = Instantiate(fold.prefab, visualParent);
    }

    public void SetTextureSkin(PlaneTextureDef texture)
    {
        visual.SetMaterial(texture.material);
    }
}
