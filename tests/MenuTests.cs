/*
 * Tests the intro and the two main menus, DHUFO and VALLATRO. Each test drives scenes, Wi-Fi
 * names, system languages, platforms and taps through Run, and reads the scene name, the log, I18n
 * and FYDUIState. The DHUFO menu reloads itself once after first opening, and the VALLATRO menu
 * once after picking a locale, which the tests see as counts of "Scene loaded" lines. Several
 * tests check which scene each button opens and how this depends on the menu and the network.
 */
using UnityEngine;
using Xunit;

public class MenuTests : AppTest
{
    [Fact]
    public void IntroPlaysItsVideoThenOpensTheMenuWhichReloadsOnce()
    {
        // The intro video plays once before the menu opens, and the menu loads twice. Coming back
        // from Settings adds only one more load, so the reload happens the first time only.
        Run("wait 2");
        Assert.Equal(1, Logged("Playing full screen movie: launch.mp4"));
        Assert.Equal("DHUFOMainScene", Scene);
        Assert.Equal(2, Logged("Scene loaded: DHUFOMainScene"));
        Assert.Equal("Version: 1.0", TextOf("versionText"));
        Run("scene Settings", "scene DHUFOMainScene", "wait 1");
        Assert.Equal(3, Logged("Scene loaded: DHUFOMainScene"));
    }

    [Fact]
    public void IntroWithNoVideoNameStillOpensTheMenu()
    {
        Run("scene Launch", "set Launch videoName ", "wait 1");
        Assert.Equal("DHUFOMainScene", Scene);
    }

    [Theory]
    [InlineData("ChineseTraditional", I18n.ZH_CN)]
    [InlineData("French", I18n.EN_US)]
    public void DhufoMenuPicksTheLocaleFromTheSystemLanguage(string language, string locale)
    {
        // Traditional Chinese maps to ZH_CN, and other languages such as French map to EN_US.
        Run("language " + language, "scene DHUFOMainScene", "wait 0.1");
        Assert.Equal(locale, I18n.Instance.CurrentLocale);
    }

    [Fact]
    public void FixedHeightSwitchShowsAndStoresTheSharedState()
    {
        // The switch shows the shared fixed-height state, and a tap clears it and moves the knob
        // to x = -20.
        FYDUIState.Instance.staticHeightMode = true;
        Run("scene DHUFOMainScene", "wait 0.1");
        Assert.True(Get<Switch>("fixedModeSwitch").isOn);
        Run("tap fixedModeSwitch");
        Assert.False(FYDUIState.Instance.staticHeightMode);
        Assert.Equal(-20, Get<Switch>("fixedModeSwitch").knob.anchoredPosition.x);
    }

    [Fact]
    public void TitleHintFollowsTheNetwork()
    {
        // The hint title is hidden on drone networks, including the lower-case jl_other, and shown
        // on other networks.
        Run("wifi JL_DRONE", "scene DHUFOMainScene", "wait 0.1");
        Assert.False(Active("titleText"));
        Run("wifi HomeNet");
        Assert.True(Active("titleText"));
        Run("wifi jl_other");
        Assert.False(Active("titleText"));
    }

    /// <summary>
    /// On the DHUFO menu the settings button opens RealtekSettings on an ipcam name and Settings on
    /// a JL name. The VALLATRO menu opens Settings even on an ipcam name.
    /// </summary>
    [Theory]
    [InlineData("DHUFOMainScene", "openSimulatorButton", "", "Simulator")]
    [InlineData("DHUFOMainScene", "openMediaButton", "", "MediaBrowser")]
    [InlineData("DHUFOMainScene", "playButton", "", "DHUFOControl")]
    [InlineData("DHUFOMainScene", "openHelpButton", "", "DHUFOHelp")]
    [InlineData("DHUFOMainScene", "openSettingButton", "MyIPCAM_1", "RealtekSettings")]
    [InlineData("DHUFOMainScene", "openSettingButton", "JL_DRONE", "Settings")]
    [InlineData("VALLATROMainScene", "openSettingButton", "MyIPCAM_1", "Settings")]
    [InlineData("VALLATROMainScene", "playButton", "", "VALLATROControl")]
    [InlineData("VALLATROMainScene", "openHelpButton", "", "VALLATROHelp")]
    public void MenuButtonsOpenTheirScenes(string menu, string button, string ssid, string scene)
    {
        Run("wifi " + ssid, "scene " + menu, "wait 0.1", "tap " + button, "wait 0.1");
        Assert.Equal(scene, Scene);
    }

    [Fact]
    public void WifiSettingsButtonOpensThePhonesSettings()
    {
        Run("scene DHUFOMainScene", "tap openWifiSettingButton");
        Assert.Equal(1, Logged("Opening the phone's Wi-Fi settings"));
    }

    [Fact]
    public void QuitClosesAConnectedLinkFirst()
    {
        // Entering the control screen connects the link. Quitting from the menu closes the link
        // before quitting.
        Run("wifi JL_DRONE", "scene DHUFOControl", "wait 0.1", "scene VALLATROMainScene", "wait 0.1");
        Assert.True(JLRemoteDevice.GetInstance().isConnected);
        Run("tap QuitButton");
        Assert.False(JLRemoteDevice.GetInstance().isConnected);
        Assert.True(Engine.quit);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, true)]
    [InlineData(RuntimePlatform.IPhonePlayer, false)]
    public void EscapeQuitsOnAndroidOnly(RuntimePlatform platform, bool quits)
    {
        // Escape quits only when the platform is Android.
        Application.platform = platform;
        Run("scene DHUFOMainScene", "key Escape");
        Assert.Equal(quits, Engine.quit);
    }

    [Theory]
    [InlineData(true, "ChineseSimplified", I18n.EN_US)]
    [InlineData(false, "ChineseSimplified", I18n.ZH_CN)]
    [InlineData(false, "Chinese", I18n.EN_US)]
    public void VallatroMenuPicksItsLocale(bool isEnglish, string language, string locale)
    {
        // isEnglish forces EN_US. Otherwise ChineseSimplified gives ZH_CN and plain Chinese gives
        // EN_US, and the scene loads twice.
        Run("language " + language, "scene VALLATROMainScene", "set VALLATROMainController isEnglish " + isEnglish, "wait 0.1");
        Assert.Equal(locale, I18n.Instance.CurrentLocale);
        Assert.Equal(2, Logged("Scene loaded: VALLATROMainScene"));
    }

    [Fact]
    public void VallatroLanguageSwitchReloadsAndIsKept()
    {
        // Switching the language gives ZH_CN, reloads a third time, and leaves the switch on after
        // the reload.
        Run("scene VALLATROMainScene", "wait 0.1", "tap languageChange", "wait 0.1");
        Assert.Equal(I18n.ZH_CN, I18n.Instance.CurrentLocale);
        Assert.Equal(3, Logged("Scene loaded: VALLATROMainScene"));
        Assert.True(Get<Switch>("languageChange").isOn);
    }

    [Fact]
    public void VallatroStaticModeClearsFixedHeight()
    {
        FYDUIState.Instance.staticHeightMode = true;
        // The static-mode flag clears the shared fixed-height state and turns the switch off.
        Run("scene VALLATROMainScene", "set VALLATROMainController isStaticMode true", "wait 0.01");
        Assert.False(FYDUIState.Instance.staticHeightMode);
        Assert.False(Get<Switch>("fixedModeSwitch").isOn);
    }

    [Theory]
    [InlineData("JL_DRONE", true, false)]
    [InlineData("ipcam_01", true, false)]
    [InlineData("HomeNet", true, true)]
    [InlineData("HomeNet", false, false)]
    public void VallatroTitleHidesOnDroneNetworks(string ssid, bool isShowTitle, bool shown)
    {
        Run("wifi " + ssid, "scene VALLATROMainScene", "wait 0.1", "scene VALLATROMainScene");
        // The title is deactivated first, so the check sees only the controller's own decision
        // made after isShowTitle is set.
        Obj("titleText").SetActive(false);
        Run("set VALLATROMainController isShowTitle " + isShowTitle, "wait 0.01");
        Assert.Equal(shown, Active("titleText"));
    }

    [Fact]
    public void PhotoButtonShowsItsSelectedSpriteForOneSecond()
    {
        // The selected sprite lasts one second from the first tap, and a tap during that second
        // does not extend it: at 1.1 s it is back to normal. A later tap selects it again.
        Run("wifi JL_DRONE", "scene DHUFOControl", "wait 0.1", "tap photoButton");
        Assert.Equal("selectedSp", SpriteOf("photoButton"));
        Run("wait 0.5", "tap photoButton", "wait 0.6");
        Assert.Equal("normalSp", SpriteOf("photoButton"));
        Run("tap photoButton", "wait 0.5");
        Assert.Equal("selectedSp", SpriteOf("photoButton"));
    }

    [Fact]
    public void BackReturnsToTheSceneLeftAndDoesNothingWithNoneLeft()
    {
        // With no earlier scene, back stays on the control screen. Opened from the menu, back
        // returns to the menu.
        Run("scene DHUFOControl", "wait 0.1", "tap backButton", "wait 0.1");
        Assert.Equal("DHUFOControl", Scene);
        Run("scene DHUFOMainScene", "wait 0.1", "tap playButton", "wait 0.1", "tap backButton", "wait 0.1");
        Assert.Equal("DHUFOMainScene", Scene);
    }
}
