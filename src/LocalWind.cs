/*
 * Wind zone that pushes a plane along the zone's up axis while it is inside the trigger, starting
 * the plane's roll on entry. Time spent inside shrinks the collider height and particle lifetime
 * linearly, reaching zero height at maxTimeIn seconds; enabling the zone resets it.
 */
using UnityEngine;

public class LocalWind : MonoBehaviour
{
    [SerializeField]
    public float force;
    
    [SerializeField]
    private Vector3 size;

    [SerializeField]
    private BoxCollider collider;

    [SerializeField]
    private Vector3 colliderSizeRatio;

    [SerializeField]
    private ParticleSystem[] parts;

    [SerializeField]
    private float partSpeed;

    [SerializeField]
    private float maxTimeIn;

    private Plane planeIn;

    private float timeIn;

    public void OnEnable()
    {
        timeIn = 0f;
        UpdateSize();
    }
    
    private void UpdateSize()
    {
        // factor falls from 1 to 0 as timeIn reaches maxTimeIn; for example 1 second spent inside
        // out of 4 keeps 0.75 of the height.
        var factor = 1f - timeIn / maxTimeIn;
        var newSize = size;
        newSize.y *= factor;
        
        newSize.Scale(colliderSizeRatio);
        collider.size = newSize;
        collider.center = new Vector3(0, collider.size.y * 0.5f, 0);


        foreach (var part in parts)
        {
            var shape = part.shape;
            shape.scale = new Vector3(size.x, size.z, 0.1f);

            var main = part.main;
            main.startSpeed = partSpeed;
            // Lifetime is the shrunk height divided by speed, so particles travel about the
            // current zone height.
            main.startLifetime = size.y * factor / partSpeed;
        }
    }

    public void OnValidate()
    {
        OnEnable();
    }

    private void OnTriggerEnter(Collider other)
    {
       var plane = other.GetComponentInParent<Plane>();
        if (plane != null)
        {
            planeIn = plane;
            plane.StartRoll();
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        var plane = other.GetComponentInParent<Plane>();
        if (plane == planeIn)
        {
            planeIn = null;
        }
    }

    private void FixedUpdate()
    {
        if (planeIn != null)
        {
            planeIn.body.AddForce(transform.up * force);
            timeIn += Time.fixedDeltaTime;
            UpdateSize();
        }
    }

}
