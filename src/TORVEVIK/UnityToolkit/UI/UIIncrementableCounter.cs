/*
 * Init jumps straight to a value, SetTargetValue records a start point and time, and Update
 * interpolates linearly until shown reaches target. shown and written are what Update checks to
 * know it is done, and Write is the only place that sets them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit.UI
{
    /// <summary>
    /// Number label: Init shows a value, SetTargetValue counts up or down to one over duration
    /// (unscaled time). Writes only while active, since TextWrapper finds its texts on first write.
    /// </summary>
    public class UIIncrementableCounter : MonoBehaviour
    {
        [SerializeField] private float duration = 0.5f;

        /// <summary>
        /// from is where the current count started, target where it ends, shown the last value
        /// written.
        /// </summary>
        private long from, target, shown;
        private float startTime;
        /// <summary>
        /// False until the value is on screen; Init clears it, so a counter that was inactive
        /// writes on its first Update.
        /// </summary>
        private bool written;

        public void Init(long value)
        {
            from = target = shown = value;
            written = false;
            if (gameObject.activeInHierarchy)
            {
                Write(value);
            }
        }

        public void SetTargetValue(long value)
        {
            // Skips only when that target is already displayed, so a repeated call never restarts
            // the count.
            if (value == target && written)
            {
                return;
            }
            // Starts from what is shown, so a new target set mid-count carries on without a jump.
            from = shown;
            target = value;
            startTime = Time.unscaledTime;
            written = false;
        }

        private void Update()
        {
            if (written && shown == target)
            {
                return;
            }
            // Example: from 10 to 110 over 0.5 s, 0.25 s in gives t 0.5 and writes 60; a duration
            // of 0 or less jumps straight to target.
            var t = duration > 0 ? (Time.unscaledTime - startTime) / duration : 1f;
            // Counting down works the same way with a negative difference: 110 to 10 at t 0.5
            // writes 60.
            Write(t >= 1f ? target : from + (long)((target - from) * (double)t));
        }

        private void Write(long value)
        {
            shown = value;
            written = true;
            var wrapper = GetComponent<TextWrapper>();
            if (wrapper != null)
            {
                wrapper.text = value.ToString();
            }
            else
            {
                // Without a TextWrapper, the first Text on this object or its children is used,
                // inactive ones included.
                var text = GetComponentInChildren<Text>(true);
                if (text != null)
                {
                    text.text = value.ToString();
                }
            }
        }
    }
}
