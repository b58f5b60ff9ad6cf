/*
 * Shows and hides a menu's game object. Hiding waits in a coroutine, then sends HideDone, which
 * deactivates the object. Show, DisableNow and each new Hide cancel any hide still waiting, so the
 * latest call wins. OnBack hides the menu and reports the back press as handled.
 */
using System.Collections;
using UnityEngine;

namespace TORVEVIK.UnityToolkit.UI
{
    public class UIMenuBase : MonoBehaviour
    {
        protected UIMenusController menuController;
        private Coroutine hiding;
        // The length of the hide animation; 0 ends it on the next frame.
        [SerializeField] private float hideDuration = 0;

        public void SetMenuController(UIMenusController controller)
        {
            menuController = controller;
        }

        public virtual void Show()
        {
            CancelHide();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Ends when the hide animation would, as its end event does: "HideDone" is sent by name,
        /// so a subclass's own HideDone runs.
        /// </summary>
        public virtual void Hide()
        {
            // Unity cannot start a coroutine on an inactive object, so an already hidden menu is
            // disabled at once.
            if (!gameObject.activeInHierarchy)
            {
                DisableNow();
                return;
            }
            CancelHide();
            hiding = StartCoroutine(HideAfterDuration());
        }

        private IEnumerator HideAfterDuration()
        {
            yield return hideDuration > 0 ? new WaitForSeconds(hideDuration) : null;
            // Cleared first, so the CancelHide in DisableNow does not stop this coroutine again.
            hiding = null;
            gameObject.SendMessage("HideDone");
        }

        private void CancelHide()
        {
            if (hiding != null)
            {
                StopCoroutine(hiding);
                hiding = null;
            }
        }

        public void HideDone()
        {
            DisableNow();
        }

        public void DisableNow()
        {
            CancelHide();
            gameObject.SetActive(false);
        }

        public void OnInteraction(string name)
        {
            // A menu without an Animator ignores interactions.
            var animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger(name);
            }
        }

        public virtual bool OnBack()
        {
            Hide();
            return true;
        }
    }
}
