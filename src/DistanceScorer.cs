using UnityEngine;

public class DistanceScorer : MonoBehaviour
{
    [SerializeField]
    private World world;

    public float Distance { get; private set; }

    private CoreGameDef coreDef;
    
    private Vector3 lastPos;
    
    public void Reset(CoreGameDef coreDef)
    {
        this.coreDef = coreDef;
        Distance = 0;
        lastPos = GetGroundPos();
    }

    private Vector3 GetGroundPos()
    {
        // Projects the position onto a sphere of radius groundHeight around the world centre, so
        // altitude changes add no distance.
        return (transform.position - world.transform.position).normalized * coreDef.groundHeight;
    }

    public void FixedUpdate()
    { 
        // Nothing is counted until Reset has supplied the def.
        if (coreDef == null ) return;
        
        // Use last ground pos, and not main pos, so that we are consistant in distance scoring
        // main pos, is also transaltaed laterally due to wind
        var newPos = GetGroundPos();
        var delta = (newPos - lastPos).magnitude;
        Distance += delta;
        lastPos = newPos;
    }
}
