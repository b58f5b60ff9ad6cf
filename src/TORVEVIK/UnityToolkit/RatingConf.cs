/*
 * A ScriptableObject lists a rating URL for each runtime platform, and a single-instance
 * RatingManager opens the URL that matches Application.platform. OpenRating logs an error and
 * returns false when no entry matches. TryOpenRating logs instead of failing when no manager
 * exists in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TORVEVIK.UnityToolkit
{

    [CreateAssetMenu(fileName = "locale_def", menuName = "TORVEVIK/Rating conf", order = 0)]
    public class RatingConf : ScriptableObject
    {
        public List<RatingPlatformConf> platformsConf;
    }

    [System.Serializable]
    public class RatingPlatformConf
    {
        public RuntimePlatform platform;
        public string ratingUrl;
    }

    public class RatingManager : UniqueInstance<RatingManager>
    {
        [SerializeField] private RatingConf conf = null;

        public bool OpenRating()
        {
            // List.Find returns the first match, so a later entry for the same platform is
            // ignored. conf must be assigned, or this line throws.
            var pfConf = conf.platformsConf.Find(rpc => rpc.platform == Application.platform);

            if (pfConf != null)
            {
                Application.OpenURL(pfConf.ratingUrl);
                return true;
            }

            Debug.LogError("OpenRating called but no conf defined for current platform.");
            return false;
        }

        public static void TryOpenRating()
        {
            if (RatingManager.Instance == null)
            {
                Debug.LogError("TryOpenRating but there is not RatingManager instance in the scene.");
                return;
            }
            RatingManager.Instance.OpenRating();
        }
    }

}
