/*
 * Trigger aligned to a TargetPos that raises OnReached whenever a collider belonging to a Plane
 * enters it; Setup copies the target's world position and rotation.
 */
using UnityEngine;
using UnityEngine.Events;

public class TargetCollider : MonoBehaviour
{
    public UnityEvent OnReached;
    public TargetPos pos;

    public void Setup(TargetPos target)
    {
        pos = target;
        Align(transform, target);
    }

    public static void Align(Transform t, TargetPos target)
    {
        t.position = target.transform.position;
        t.rotation = target.transform.rotation;
    }

    private void OnTriggerEnter(Collider other)
    {
        // GetComponentInParent also checks the collider's own object, so the Plane can sit on it
        // or on any ancestor.
        if (other.GetComponentInParent<Plane>() != null)
        {
            OnReached.Invoke();
        }
    }

    private void OnDisable()
    {
        // Released to the pool: the next user adds its own listener.
        OnReached.RemoveAllListeners();
    }
}
