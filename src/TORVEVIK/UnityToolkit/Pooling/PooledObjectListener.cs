/*
 * Callbacks for objects that a pool resets and releases.
 */
namespace TORVEVIK.UnityToolkit.Pooling
{
    public interface PooledObjectListener
    {
        void OnReset();
        void OnRelease();
    }
}
