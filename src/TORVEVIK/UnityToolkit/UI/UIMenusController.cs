/*
 * In Awake, collects every UIMenuBase under this object, including inactive ones, and gives each a
 * reference back to this controller. It then shows defaultMenu and hides the rest, or hides all
 * when there is no default. It also keeps a list of popups that callers push and pop, and handles
 * Escape to leave the application.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit.UI
{
    public class UIMenusController : MonoBehaviour
    {
        public UIMenuBase defaultMenu = null;

        /// <summary>
        /// Filled only in Awake, so menus added to the hierarchy later are not tracked.
        /// </summary>
        public UIMenuBase[] AllSubMenus { get; private set; }

        private List<UIMenuBase> popupStack = new List<UIMenuBase>();



        void Awake()
        {
            InitSubMenus();

            if (defaultMenu != null)
            {
                // Showing first and then skipping it in HideAllExcept means defaultMenu is never
                // hidden here.
                defaultMenu.Show();
                HideAllExcept(defaultMenu);
            }
            else
            {
                HideAll();
            }
        }

        private void InitSubMenus()
        {
            AllSubMenus = GetComponentsInChildren<UIMenuBase>(true);

            foreach (var subMenu in AllSubMenus)
            {
                InitSubMenu(subMenu);
            }
        }

        /// <summary>
        /// Override this for extra setup on each menu. Keep the base call so SetMenuController
        /// still runs.
        /// </summary>
        protected virtual void InitSubMenu(UIMenuBase menu)
        {
            menu.SetMenuController(this);
        }

        public void HideAll()
        {
            foreach (var subMenu in AllSubMenus)
            {
                subMenu.Hide();
            }
        }

        public void HideAllExcept(UIMenuBase except)
        {
            foreach (var subMenu in AllSubMenus)
            {
                if (subMenu != except)
                {
                    subMenu.Hide();
                }
            }
        }

        public void ShowDebug(bool state)
        {

        }

        public void PushPopup(UIMenuBase popup)
        {
            // Duplicates are allowed. PopPopup removes every entry equal to the popup, not just
            // the most recent one.
            popupStack.Add(popup);
        }

        public void PopPopup(UIMenuBase popup)
        {
            popupStack.RemoveAll((p) => p == popup);
        }

        public void Update()
        {
            // On Android the back button arrives as Escape; its release calls the Java method
            // "exit" on the current Unity activity. Elsewhere there is no activity, so it quits.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    Android_test("exit");
                }
                else
                {
                    Application.Quit();
                }
            }
        }

        /// <summary>
        /// Reaches UnityPlayer.currentActivity through the Java bridge and calls the named method
        /// on it with no arguments. The using blocks release both Java references afterwards.
        /// </summary>
        public void Android_test(string method)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call(method);
            }
        }
    }
}
