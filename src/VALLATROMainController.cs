/*
 * Runs the main menu scene, taking scene names, forced English, a fixed-height reset and title
 * visibility from public fields. Start settles the locale, reloads the main scene once, starts
 * analytics, binds the fixed-height and language switches, and checks the Wi-Fi name. The statics
 * g_isFirstInit and g_isZHCN outlive scene loads, so a language that was picked or toggled stays
 * in force when the scene comes back. The button handlers route to LoadManager or NativeHelper,
 * and on quit they close the remote device connection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VALLATROMainController : MonoBehaviour
{
    public bool isWep = false;
    public string realtekWifiName = "ipcam";
    public string wifiPassword = "12345678";

    public Button playButton;
    public Text titleText;
    public Text versionText;
    public Text mbpsText;
    public Switch fixedModeSwitch;
    public Switch languageChange;
    private float time;
    public bool isEnglish;
    public bool isStaticMode;

    public string controlScene = "VALLATROControl";
    public string mainScene = "VALLATROMainScene";
    public string helpScene = "VALLATROHelp";
    public string settingScene = "Settings";

    public bool isShowTitle = true;

    /// <summary>
    /// Both statics survive scene reloads. g_isFirstInit is false only before the first Start;
    /// g_isZHCN records whether Chinese is active so the language switch can be seeded after a
    /// reload.
    /// </summary>
    static bool g_isFirstInit = false;
    private static bool g_isZHCN = false;

    // Use this for initialization
    void Start()
    {
        var ui = FYDUIState.Instance;

        // With isEnglish set, English is forced on every entry, and the one-time reload still
        // happens on the first.
        if (isEnglish) {
            I18n.Instance.CurrentLocale = I18n.EN_US;
            g_isZHCN = false;
            if (!g_isFirstInit) {
                g_isFirstInit = true;
                Application.LoadLevel(mainScene);
            }
        } else {
            // Without isEnglish, the system language decides the locale only on the first entry;
            // later entries keep whatever the language switch last set. Only ChineseSimplified and
            // ChineseTraditional select ZH_CN, so the generic SystemLanguage.Chinese falls to
            // English.
            if (!g_isFirstInit) {
                if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) {
                    I18n.Instance.CurrentLocale = I18n.ZH_CN;
                    g_isZHCN = true;
                    if (!g_isFirstInit) {
                        g_isFirstInit = true;
                        Application.LoadLevel(mainScene);
                    }
                } else {
                    I18n.Instance.CurrentLocale = I18n.EN_US;
                    g_isZHCN = false;
                    if (!g_isFirstInit) {
                        g_isFirstInit = true;
                        Application.LoadLevel(mainScene);
                    }
                }
            } else {
            }
        }

        Debug.Log("Update UI");

        Debug.Log("Version: " + Application.version);
        versionText.text = "Version: " + Application.version;

        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");

        // 每个界面统计
        Umeng.GA.StartLevel("开始界面");

        // With isStaticMode set, fixed-height mode is turned off before the switch reads it, so in
        // that setup the switch starts off on every entry.
        if (isStaticMode) {
            FYDUIState.Instance.staticHeightMode = false;
        }

        fixedModeSwitch.isOn = FYDUIState.Instance.staticHeightMode;
        fixedModeSwitch.UpdatePosition();
        fixedModeSwitch.onValueChanged.AddListener((isOn) =>
        {
            FYDUIState.Instance.staticHeightMode = isOn;
        });

        checkWifi();

        // Each toggle stores the choice in g_isZHCN, sets the locale and reloads the main scene.
        // On that reload Start takes the already-initialised path, leaves the locale alone unless
        // isEnglish is set, and seeds this switch from g_isZHCN again.
        languageChange.isOn = g_isZHCN;
        languageChange.UpdatePosition();
        languageChange.onValueChanged.AddListener((isOn) =>
        {
            g_isZHCN = isOn;
            if (g_isZHCN) {
                I18n.Instance.CurrentLocale = I18n.ZH_CN;
            } else {
                I18n.Instance.CurrentLocale = I18n.EN_US;
            }

            Application.LoadLevel(mainScene);
        });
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
        LoadManager.Instance.LoadSceneSync(controlScene);
    }

    public void openHelp()
    {
        LoadManager.Instance.LoadSceneSync(helpScene);
    }

    public void openSetting(){
        NativeHelper nativeHelper = transform.GetComponent<NativeHelper>();

        string name = nativeHelper.GetWifiSSID().ToLower();
        // Opens settingScene whatever the Wi-Fi name is.
        LoadManager.Instance.LoadSceneSync(settingScene);
    }

    void OnApplicationFocus(bool focus)
    {
        Debug.Log("NotRightWifiController OnApplicationFocus " + focus);
        if (focus){

        }
    }

    void Update(){
        // 处理安卓设备物理返回按钮
        if (Application.platform == RuntimePlatform.Android)
        {
            // Escape is the Android hardware back button; pressing it quits the app.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }


    public void Quit(){
        // Disconnects only when an instance exists and reports isConnected, then quits either way.
        if (JLRemoteDevice.GetInstance() != null && JLRemoteDevice.GetInstance().isConnected){
            JLRemoteDevice.GetInstance().CloseClient();
        }
        Application.Quit();
    }

    bool checkWifi(){
        var nativeHelper = transform.GetComponent<NativeHelper>();
        var wifiName = nativeHelper.GetWifiSSID();
        Debug.Log("wifiName " + wifiName);
        // The title is hidden if either App.isJLWifi or App.isRealtekWifi accepts the SSID. With
        // no match, the title is shown only when isShowTitle is set; otherwise its active state is
        // left as it was.
        if (App.isJLWifi(wifiName) || App.isRealtekWifi(wifiName)){
            titleText.gameObject.SetActive(false);
            return true;
        }else{
            if (isShowTitle) {
                titleText.gameObject.SetActive(true);
            }
            return false;
        }
    }

    public void OnNetworkStatusChanged(){
        checkWifi();
    }
}
