using TORVEVIK.UnityToolkit.UI;
using UnityEngine;

/// <summary>
/// Pooled panel shown where a new best throw landed.
/// </summary>
public class UIBestScorePanel : MonoBehaviour
{
    [SerializeField]
    private UIIncrementableCounter score;

    public void Setup(Vector3 position, long score)
    {
        transform.position = position;
        this.score.Init(score);
    }
}
