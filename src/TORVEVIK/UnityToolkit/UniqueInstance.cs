using UnityEngine;

namespace TORVEVIK.UnityToolkit
{
    /// <summary>
    /// Scene singleton: Instance is the last awakened one.
    /// </summary>
    public class UniqueInstance<T> : MonoBehaviour where T : UniqueInstance<T>
    {
        public static T Instance { get; private set; }

        private void Awake()
        {
            Instance = (T)this;
            AwakeInstance();
        }

        protected virtual void AwakeInstance()
        {
        }
    }
}
