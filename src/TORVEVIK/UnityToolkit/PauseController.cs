/*
 * Tracks a started, paused and resuming state for the game and raises UnityEvents as it changes.
 * It pauses when the application is suspended and, if autoResume is set, resumes when the
 * application returns. A resume can be delayed by resumingCountdown seconds; during that time
 * Resuming is true and Update waits before finishing. StartGame must be called first, because both
 * Pause and the application callback do nothing until Started is true. The static instance field
 * holds whichever controller ran Awake last.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TORVEVIK.UnityToolkit
{
    public class PauseController : MonoBehaviour
    {
        [SerializeField] private bool pauseInEditor = false;
        [SerializeField] private int resumingCountdown = 0; // resume slightly after the application resume, to leave time if the backgrud service has to kick in
        [SerializeField] private bool autoResume = false;
        [HideInInspector] public UnityEvent onGamePaused;
        [HideInInspector] public UnityEvent onGameResuming;
        [HideInInspector] public UnityEvent onGameResumed;

        public static PauseController instance;
        public bool Started { get; private set; }
        public bool Paused { get; private set; }
        public bool Resuming { get; private set; }

        private float resumingTime;
        /// <summary>
        /// Seconds left of the resume countdown, clamped at zero. With resumingCountdown at 3 and
        /// 1.2 s elapsed since Resume, it returns 1.8.
        /// </summary>
        public float ResumingRemainingTime{
            get
            {
                var time = Time.unscaledTime - resumingTime;
                if( time > resumingCountdown)
                {
                    return 0.0f;
                }
                return resumingCountdown - time;
            }
        }        

        public void StartGame()
        {
            Resuming = false;
            Paused = false;
            Started = true;
        }

        public void StopGame()
        {
            Resuming = false;
            Started = false;
            Paused = false;
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // In the editor, OS pause notifications are ignored unless pauseInEditor is set.
            bool handlePause = pauseInEditor || !Application.isEditor;

            if( !handlePause )
            {
                return;
            }

            if ( handlePause && pauseStatus == true && Paused == false && Started)
            {
                Pause();
            }
            else if(handlePause && pauseStatus == false && Paused == true && Started && autoResume)
            {
                Resume();
            }                       
        }

        public void Pause()
        {
            if (enabled && Started)
            {
                Resuming = false;
                this.onGamePaused.Invoke();
                // Paused is set after the event, so onGamePaused listeners still read Paused as
                // false.
                Paused = true;                
            }
        }

        public void Resume()
        {
            // With a positive countdown, Paused stays true until Update sees the time expire. With
            // zero or less, the game resumes at once.
            if (resumingCountdown > 0)
            {
                Resuming = true;
                this.onGameResuming.Invoke();
                resumingTime = Time.unscaledTime;
            }
            else
            {
                Resumed();
            }
        }

        public void Update()
        {
            if (Resuming)
            {
                if(Time.unscaledTime - resumingTime > resumingCountdown)
                {
                    Resumed();
                }
            }
        }

        private void Resumed()
        {
            Resuming = false;
            this.onGameResumed.Invoke();
            // Paused is cleared after the event, so onGameResumed listeners still read Paused as
            // true.
            Paused = false;
        }

        public void Awake()
        {
            // Each Awake overwrites this, so with several controllers the last one to wake wins.
            instance = this;
        }
    }

}
