/*
 * Ad outcome values: Finished, Skipped or Failed.
 */
namespace TORVEVIK.UnityToolkit.Ads
{
    public enum AdResult
    {
        Finished,
        Skipped,
        Failed
    }
}
