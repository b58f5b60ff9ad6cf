/*
 * Moves a RectTransform's anchoredPosition toward the target's local position over animDuration
 * seconds, with separate curves for x and y. It can release the object through the pool when done.
 * The move begins in Start when autoStart is set, or through StartMove.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TORVEVIK.UnityToolkit.Pooling;

namespace TORVEVIK.UnityToolkit.UI
{
    public class UIMoveToTarget : MonoBehaviour, PooledObjectListener
    {
        [SerializeField] private RectTransform rectTransform = null;
        [SerializeField] private RectTransform target = null;
        [SerializeField] public float initialDelay = 0.0f;
        [SerializeField] private float animDuration = 1.0f;
        [SerializeField] private AnimationCurve xCurve = default;
        [SerializeField] private AnimationCurve yCurve = default;
        [SerializeField] bool destroyOnEnd = false;
        [SerializeField] bool autoStart = true;
        private bool started = false;

        void Start()
        {
            // Replaces any serialized rectTransform with the one on this object.
            rectTransform = this.GetRequiredComponent<RectTransform>();

            if (autoStart)
            {
                StartMove();
            }
            started = true;
        }

        public void StartMove()
        {
            StartCoroutine(MoveAnim());
        }

        private IEnumerator MoveAnim()
        {

            yield return new WaitForEndOfFrame();            // let the UI layout be initialized

            // WaitForSeconds uses scaled time, so Time.timeScale stretches the delay.
            yield return new WaitForSeconds(initialDelay);

            var duration = animDuration;
            var startPos = rectTransform.anchoredPosition;
            // The target's localPosition is used directly as the end anchoredPosition.
            var endPos = (Vector2)target.localPosition;
            var diff = endPos - startPos;
            var curPos = startPos;

            // If animDuration is zero or less, the loop is skipped and the object does not move.
            while (duration > 0)
            {
                duration -= Time.deltaTime;
                // With animDuration 1 and 0.25 s elapsed, progress is 0.25. A curve value of 0
                // keeps the start coordinate, and 1 reaches the target's.
                var progress = 1 - (duration / animDuration);
                var xEval = xCurve.Evaluate(progress);

                curPos.x = startPos.x + xEval * diff.x;

                var yEval = yCurve.Evaluate(progress);                

                curPos.y = startPos.y + yEval * diff.y;

                rectTransform.anchoredPosition = curPos;

                yield return new WaitForEndOfFrame();
            }

            if( destroyOnEnd )
            {
                // Goes back to the pool if the object has a pool id; otherwise it is destroyed.
                PoolsManager.ReleaseObject(this.gameObject);
            }

            yield return null;
        }

        /// <summary>
        /// Starts a move each time the object is enabled again, which covers reuse from the pool;
        /// the first enable is left to Start.
        /// </summary>
        public void OnEnable()
        {
            if (started)
            {
                StartCoroutine(MoveAnim());
            }
        }

        public void OnRelease()
        {

        }

        public void OnReset()
        {

        }
    }
}
