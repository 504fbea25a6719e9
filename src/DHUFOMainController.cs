/*
 * Runs the main menu scene. Start shows the app version, picks Chinese or English from the system
 * language, reloads this scene once on the first entry and starts analytics. It then binds the
 * fixed-height switch to the shared FYDUIState flag and shows or hides the title based on the
 * current Wi-Fi name. The public methods are button handlers: they hand scene changes to
 * LoadManager, open the system Wi-Fi settings through NativeHelper, or close the remote device
 * connection before quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DHUFOMainController : MonoBehaviour
{
    public bool isWep = false;
    public string realtekWifiName = "ipcam";
    public string wifiPassword = "12345678";

    public Button playButton;
    public Text titleText;
    public Text versionText;
    public Text mbpsText;
    public Switch fixedModeSwitch;
    private float time;

    /// <summary>
    /// Static, so it survives scene reloads; it is false only before the first Start in the
    /// process.
    /// </summary>
    private static bool isFirstEnter = false;

    // Use this for initialization
    void Start()
    {
        Debug.Log("Update UI");

        Debug.Log("Version: " + Application.version);
        versionText.text = "Version: " + Application.version;

        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified
            || Application.systemLanguage == SystemLanguage.ChineseTraditional){
            I18n.Instance.CurrentLocale = I18n.ZH_CN;
        }else{
            I18n.Instance.CurrentLocale = I18n.EN_US;
        }

        // Reloads this scene once, after the locale has been set. Setting the flag stops every
        // later Start from reloading again, which would otherwise repeat without end.
        if (!isFirstEnter){
            Application.LoadLevel("DHUFOMainScene");
            isFirstEnter = true;
        }

        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");

        // 每个界面统计
        Umeng.GA.StartLevel("开始界面");

        // The switch mirrors FYDUIState.Instance.staticHeightMode. It is seeded from that flag,
        // UpdatePosition redraws it, and each toggle writes back to the same shared instance.
        fixedModeSwitch.isOn = FYDUIState.Instance.staticHeightMode;
        fixedModeSwitch.UpdatePosition();
        fixedModeSwitch.onValueChanged.AddListener((isOn) =>
        {
            FYDUIState.Instance.staticHeightMode = isOn;
        });

        checkWifi();
    }

    public void openWifiSetting(){
        transform.GetComponent<NativeHelper>().OpenWifiSetting();
    }

    public void openSimulator(){
        LoadManager.Instance.LoadScene("Simulator");
    }

    public void openMedia()
    {
        LoadManager.Instance.LoadSceneSync("MediaBrowser");
    }

    public void play()
    {
        LoadManager.Instance.LoadSceneSync("DHUFOControl");
    }

    public void openHelp()
    {
        LoadManager.Instance.LoadSceneSync("DHUFOHelp");
    }

    public void openSetting(){
        NativeHelper nativeHelper = transform.GetComponent<NativeHelper>();

        // The SSID is lowercased before matching, so a network named e.g. "IPCam_01" still
        // contains "ipcam" and opens RealtekSettings; any other name opens Settings.
        string name = nativeHelper.GetWifiSSID().ToLower();
        if (name.Contains(realtekWifiName)){
            LoadManager.Instance.LoadSceneSync("RealtekSettings");
        }else{
            LoadManager.Instance.LoadSceneSync("Settings");
        }
    }

    void OnApplicationFocus(bool focus)
    {
        Debug.Log("NotRightWifiController OnApplicationFocus " + focus);
        if (focus){

        }
    }

    void Update(){
        // On Android the Escape key is the hardware back button; here it quits the app instead of
        // navigating back.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }

    public void Quit(){
        // Closes the client only when an instance exists and reports it is connected.
        if (JLRemoteDevice.GetInstance() != null && JLRemoteDevice.GetInstance().isConnected){
            JLRemoteDevice.GetInstance().CloseClient();
        }
        Application.Quit();
    }

    /// <summary>
    /// Returns true when App.isJLWifi accepts the current SSID and then hides the title text;
    /// otherwise it shows the title. Start calls it once, and OnNetworkStatusChanged calls it
    /// again, so the title follows network changes.
    /// </summary>
    bool checkWifi(){
        var nativeHelper = transform.GetComponent<NativeHelper>();
        var wifiName = nativeHelper.GetWifiSSID();
        Debug.Log("wifiName " + wifiName);
        if (App.isJLWifi(wifiName)){
            titleText.gameObject.SetActive(false);
            return true;
        }else{
            titleText.gameObject.SetActive(true);
            return false;
        }
    }

    public void OnNetworkStatusChanged(){
        checkWifi();
    }
}
