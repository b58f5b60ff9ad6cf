/*
 * Shows a frame rate averaged over windows of refreshRate unscaled seconds and writes it to a
 * TextWrapper. It hides itself at start unless startVisible is set, and while it is inactive
 * Update stops, so nothing is counted.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit
{
    public class FpsCounter : MonoBehaviour
    {
        public TextWrapper targetText = null;

        public float refreshRate = 1.0f;
        public bool startVisible = false;

        private int frameCount = 0;
        private float accum;
        string lastFpsValueStr;

        void Start()
        {
            accum = 0.0f;
            frameCount = 0;
            if (!startVisible)
            {
                this.gameObject.SetActive(false);
            }
        }

        void Update()
        {
            frameCount++;
            // Unscaled time keeps the count running when Time.timeScale is lowered or set to zero.
            accum += Time.unscaledDeltaTime;

            if (accum > refreshRate)
            {
                // This is the mean rate over the window, rounded to a whole number: 61 frames in
                // 1.02 s gives 59.8, shown as "60".
                lastFpsValueStr = (frameCount / accum).ToString("0");
                frameCount = 0;
                accum = 0;
                targetText.text = lastFpsValueStr;
            }
        }

        public void ToggleVisibility()
        {
            gameObject.SetActive(!gameObject.activeSelf);
        }
    }
}
