/*
 * Each frame, turns the following transform to look from the plane toward the world's centre, with
 * the plane's right axis as up, then adds a fixed Euler offset.
 */
using UnityEngine;

public class FollowRotation : MonoBehaviour
{
    [SerializeField]
    private Vector3 delta;
    [SerializeField]
    private Transform following;

    [SerializeField]
    private Plane followed;

    [SerializeField]
    private World world;

    private void Update()
    {
        var to = world.transform.position - followed.transform.position;
        
        var rot = Quaternion.LookRotation(to, followed.transform.right);
        rot *=  Quaternion.Euler(delta);
        following.localRotation = rot;
    }
}
