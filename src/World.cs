using UnityEngine;

// The planet: its position is the centre of gravity and its ground collider ends a throw.
public class World : MonoBehaviour
{
    public void Reset()
    {
        // A throw changes nothing on the planet itself.
    }
}
