/*
 * Settings menu. Start registers the static instance, writes the version text, subscribes to
 * purchase events, hides and moves named scene objects, and fetches the Android current activity.
 * Show refreshes the restore-purchase button and the vibration toggle from saved state. Hide calls
 * close_unity on the activity when the main menu's sounds flag is set, then clears that flag.
 * Test, Log and Query write object names to the error log.
 */
using TORVEVIK.UnityToolkit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISettings : UIMenu
{
    [SerializeField]
    private string privacyUrl;
    [SerializeField]
    private Toggle vibrationToggle;
    [SerializeField]
    private GameObject restorePurchaseButton;
    [SerializeField]
    private TextWrapper version;
    private GameObject[] allObjects;
    public static UISettings instance;
    AndroidJavaObject currentActivity;
    AndroidJavaClass unityPlayer;

    private void Start()
    {
        instance = this;
        appController.onIapPurchase.AddListener(UpdateRestorePurchase);
        version.text = TORVEVIK.UnityToolkit.VersionUtils.GetVersionData().GetVersionLongName();
        // Requires an active object with this exact name, since Find returns null otherwise.
        GameObject.Find("Privacy Grid").SetActive(false);

        GameObject.Find("ButtonsGrid").transform.position=new Vector3(100,100.8f,100);

        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public override void Show()
    {
        UpdateRestorePurchase();
        UpdateVibrationToggle();
        base.Show();
    }

    private void UpdateRestorePurchase()
    {
        // Owning at least one NO_AD item counts as already purchased.
        var hasNoAd = appController.savedDataController.SavedData.inventory.GetCount(SavedDataTUType.NO_AD) >= 1;
        // The button is shown only on iPhone, without a NO_AD item, and while ads are not
        // disabled.
        restorePurchaseButton.SetActive(Application.platform == RuntimePlatform.IPhonePlayer && !hasNoAd && !UniqueInstance<PPPAdsController>.Instance.disableAds);
    }

    private void UpdateVibrationToggle()
    {
        vibrationToggle.isOn = UniqueInstance<AppSettings>.Instance.VibrationsEnabled;
    }

    public void ToggleVibration(bool on)
    {
        UniqueInstance<AppSettings>.Instance.VibrationsEnabled = on;
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL(privacyUrl);
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
    public void Test()
    {
        allObjects = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject item in allObjects)
        {
            Debug.LogError(item.gameObject.name);
        }
    }
    public void Log(int index)
    {
        // The names of the selected UI object's parent and of the object itself are logged,
        // followed by index and by index plus 111.
        Debug.LogError(EventSystem.current.currentSelectedGameObject.transform.parent.name + index);
        Debug.LogError(EventSystem.current.currentSelectedGameObject.transform.name + (index+111));
    }

    public void Query(string objectName)
    {
        // Find runs again on every pass and for every child, and the object named must exist.
        for (int i = 0; i < GameObject.Find(objectName).transform.childCount; i++)
            Debug.LogError(GameObject.Find(objectName).transform.GetChild(i).name);
    }
    public override void Hide()
    {
        // currentActivity is set in Start, so Hide depends on Start having run first.
        if (UIMainMenu.instance.sounds)
            currentActivity.Call("close_unity");//关闭背景音乐
        UIMainMenu.instance.sounds = false;
        base.Hide();
        Debug.LogError("222");

    }
}
