/*
 * Tests how the control screen is built and how its general UI behaves. The Wi-Fi name given to
 * Enter picks the hardware: JL names, and unknown names, give the JieLi device and Snap
 * controller, while ipcam names give the Realtek device and controller. Other tests check that the
 * view objects are wired into the controller, the show/hide and fade behaviour, the top-bar scene
 * buttons and the battery marks. They also cover the cloud and line buttons, the message console
 * and the debug FPS counter.
 */
using System.Linq;
using JLGame;
using UnityEngine;
using Xunit;

public class ControlScreenTests : AppTest
{
    /// <summary>
    /// The Snap controller must hold the very scene objects it drives, so Assert.Same is used
    /// rather than equality. The JieLi stream view is placed under the background object, and the
    /// delay and used-time texts, which are tied to the Realtek controller, stay hidden.
    /// </summary>
    [Fact]
    public void JieLiNetworkBuildsTheJieLiDeviceControllerAndView()
    {
        Enter("JL_DRONE");
        Assert.Equal(HardwardType.JieLi, App.hardware);
        Assert.True(JLRemoteDevice.GetInstance().isConnected);
        Assert.Same(Left, Snap.leftJoystick);
        Assert.Same(Get<CustomDataClient>("dataClient"), Snap.dataClient);
        Assert.Same(Get<Seekbar>("ELESeekbar"), Snap.ELESeekbar);
        Assert.Equal("background", Obj("jieLiRTViewObj(Clone)").transform.parent.name);
        Assert.False(Active("usedTimeText") || Active("delayText"));
    }

    /// <summary>
    /// On an ipcam network only the Realtek singleton exists. The Realtek controller is wired to
    /// the screen's text objects, and entering logs one line with the expected prefix.
    /// </summary>
    [Fact]
    public void RealtekNetworkBuildsTheRealtekDeviceControllerAndView()
    {
        Enter("ipcam_01");
        Assert.Equal(HardwardType.Realtek, App.hardware);
        Assert.NotNull(RealtekRemoteDevice.GetInstance());
        Assert.Null(JLRemoteDevice.GetInstance());
        var controller = Get<Realtek_SYSAREN_Controller>("realtekprotocolObj(Clone)");
        Assert.Same(Get<UnityEngine.UI.Text>("usedTimeText"), controller.usedTimeText);
        Assert.Same(Get<UnityEngine.UI.Text>("delayText"), controller.rtPlayControl.delayText);
        Assert.Same(Get<UnityEngine.UI.Text>("fpsText"), controller.rtPlayControl.fpsText);
        Assert.Equal("background", controller.rtPlayControl.transform.parent.name);
        Assert.Equal(1, Logged("设置时间:"));
    }

    /// <summary>
    /// An unknown network name falls back to JieLi and reuses the existing device instance. That
    /// instance connects again, so the connected line is logged once for each entry.
    /// </summary>
    [Fact]
    public void UnknownNetworkFallsBackToJieLiAndReconnectsAnOldLink()
    {
        Enter("JL_DRONE");
        var device = JLRemoteDevice.GetInstance();
        Run("scene DHUFOMainScene", "wait 0.1");
        Enter("HomeNet");
        Assert.Equal(HardwardType.JieLi, App.hardware);
        Assert.Same(device, JLRemoteDevice.GetInstance());
        Assert.Equal(2, Logged("JieLi client connected"));
    }

    [Fact]
    public void A1080NetworkOpens1080()
    {
        // A Wi-Fi name with 1080 in it switches 1080 on in the screen, the controller and
        // JLBridge, and the size label shows 1080.
        Enter("JL_1080_X");
        Assert.True(Screen.isOpen1080 && Snap.isOpen1080 && JLBridge.is1080);
        Assert.Equal("1080", TextOf("sizeModeButton"));
    }

    /// <summary>
    /// Hiding the controls also pauses the controller, and after 5 s the top bar and the border
    /// fade to 0. The hidden and paused state is kept across leaving and re-entering the screen. A
    /// background tap brings the top bar back, and showing the controls again clears the pause.
    /// </summary>
    [Fact]
    public void ShowHideButtonHidesTheControlsPausesAndIsKept()
    {
        Enter("JL_DRONE", "tap showHideButton");
        Assert.False(Active("controlWrapper"));
        Assert.Equal("Off", TextOf("showHideButton"));
        Assert.True(Snap.pause);
        Run("wait 5");
        Assert.Equal(0, Screen.topBarGroup.alpha);
        Assert.Equal(0, Screen.borderGroup.alpha);
        Run("scene DHUFOMainScene", "wait 0.1");
        Enter("JL_DRONE");
        Assert.False(Active("controlWrapper"));
        Assert.True(Snap.pause);
        Run("wait 5");
        Assert.Equal(0, Screen.topBarGroup.alpha);
        Run("tap background");
        Assert.Equal(1, Screen.topBarGroup.alpha);
        Run("tap showHideButton");
        Assert.True(Active("controlWrapper"));
        Assert.Equal("On", TextOf("showHideButton"));
        Assert.False(Snap.pause);
    }

    [Fact]
    public void DefaultHideStartsHidden()
    {
        // Sets the inspector flag after Enter so that the screen starts with its controls hidden
        // and the button reads Off.
        Enter("JL_DRONE", "set SnapControlController isDefaultHide true");
        Assert.False(Active("controlWrapper"));
        Assert.Equal("Off", TextOf("showHideButton"));
    }

    [Fact]
    public void TouchingTheScreenCancelsThePendingFadeAndTogglesTheBars()
    {
        // With the controls hidden, a background tap hides the bars at once and disables the
        // show/hide button. The next tap shows them again, and the earlier pending fade no longer
        // runs, because the bar is still at 1 after 5.5 s.
        Enter("JL_DRONE", "tap showHideButton", "tap background");
        Assert.Equal(0, Screen.topBarGroup.alpha);
        Assert.False(Get<UnityEngine.UI.Button>("showHideButton").interactable);
        Run("tap background");
        Assert.Equal(1, Screen.topBarGroup.alpha);
        Run("wait 5.5");
        Assert.Equal(1, Screen.topBarGroup.alpha);
    }

    [Fact]
    public void EveryButtonReachesTheController()
    {
        // Set before Enter so that the take-off, land and stop buttons exist on the screen.
        FYDUIState.Instance.staticHeightMode = true;
        Enter("JL_DRONE");
        var device = JLRemoteDevice.GetInstance();
        Run("tap photoButton");
        Assert.Equal(1, Logged("SD card photo"));
        Run("tap recordButton");
        Assert.Equal(1, Logged("SD card record start"));
        Run("tap previewButton");
        Assert.False(Snap.rtPlayControl.IsRTStreamOpened);
        Run("tap takeOffButton", "tap landButton", "tap stopButton", "tap turnOutButton", "wait 0.02");
        // The flag byte collects one bit per command here: take-off 2, land 4, stop 8 and turn-out
        // 64, which is 78 in all. The wait gives the controller a frame to write it.
        Assert.Equal(2 | 4 | 8 | 64, Protocol.FLAG);
        Run("tap staticHeightButton", "tap gravityButton", "tap speedButton", "tap moreButton");
        // The static-height button turns off the mode that was set before entry, and one speed tap
        // gives index 0.
        Assert.False(Snap.StaticHeightMode);
        Assert.True(Snap.GravityMode);
        Assert.Equal(0, Snap.speedIndex);
        Assert.True(Active("moreMenuGroup") && !Active("ELESeekbar"));
        Run("tap revButton", "tap noHeadButton", "tap gyroscopeButton", "tap returnButton", "wait 0.02");
        Assert.True(Snap.rtPlayControl.reverse);
        // The mask checks only the bits for return 16, no-head 32 and gyroscope 128, since the
        // earlier pulsed bits may already have cleared.
        Assert.Equal(16 | 32 | 128, Protocol.FLAG & (16 | 32 | 128));
        Run("tap sizeModeButton", "tap drawingButton", "tap voiceButton");
        Assert.Equal(JLCommon.ARGS_RT_STREAM_720P, Snap.rtPlayControl.SizeMode);
        // Voice recognition is checked through the PocketSphinx singleton.
        Assert.True(Snap.drawingMode && PocketSphinx.Instance.isRecognizing);
        Run("tap moreButton");
        Assert.True(!Active("moreMenuGroup") && Active("ELESeekbar"));
        Run("tap moreButton", "tap vrButton");
        Assert.True(Snap.vrMode);
    }

    /// <summary>
    /// Each power value maps to one of the five battery sprites, power0 to power4. A Wi-Fi level of
    /// 25 shows wifiPower2.
    /// </summary>
    [Theory]
    [InlineData(80, 4)]
    [InlineData(60, 3)]
    [InlineData(30, 2)]
    [InlineData(10, 1)]
    [InlineData(0, 0)]
    public void BatteryMarkFollowsThePower(int power, int index)
    {
        Enter("JL_DRONE");
        Snap.power = power;
        Snap.wifiPower = 25;
        Run("wait 0.02");
        Assert.Equal("电量：" + power, TextOf("powerText"));
        Assert.Equal("WiFi：25", TextOf("wifiPowerText"));
        Assert.Equal("power" + index, SpriteOf("powerImg"));
        Assert.Equal("wifiPower2", SpriteOf("wifiPowerImg"));
    }

    /// <summary>
    /// After the client is closed, a network change reconnects the JieLi device, both to another JL
    /// name and to an unrelated one.
    /// </summary>
    [Fact]
    public void JieLiScreenReconnectsOnAChangeOfNetwork()
    {
        Enter("JL_DRONE");
        JLRemoteDevice.GetInstance().CloseClient();
        Run("wifi JL_OTHER");
        Assert.True(JLRemoteDevice.GetInstance().isConnected);
        JLRemoteDevice.GetInstance().CloseClient();
        Run("wifi HomeNet");
        Assert.True(JLRemoteDevice.GetInstance().isConnected);
    }

    /// <summary>
    /// The settings button opens RealtekSettings on an ipcam network and Settings on a JieLi one.
    /// </summary>
    [Theory]
    [InlineData("JL_DRONE", "settingButton", "Settings")]
    [InlineData("ipcam_01", "settingButton", "RealtekSettings")]
    [InlineData("JL_DRONE", "mediaButton", "MediaBrowser")]
    [InlineData("JL_DRONE", "simulatorButton", "Simulator")]
    public void TopBarButtonsOpenTheirScenes(string ssid, string button, string scene)
    {
        Enter(ssid, "");
        Run("tap " + button, "wait 0.1");
        Assert.Equal(scene, Scene);
    }

    [Fact]
    public void CloudAndLineButtonsSwapAndCycle()
    {
        Enter("JL_DRONE");
        // The cloud button swaps the centre group for the cloud seekbar, and a second press swaps
        // them back.
        Screen.OnCloudButtonTouch();
        Assert.True(!Active("CenterGroup") && Active("CloudSeekbar"));
        Screen.OnCloudButtonTouch();
        Assert.True(Active("CenterGroup") && !Active("CloudSeekbar"));
        // Select is lazy, so each Run happens only when ToArray enumerates. Each element reads
        // MaxLength right after its own tap. Four taps give 10, 6, 5 and 20, and the sprite then
        // shows lineNum0.
        var lengths = Enumerable.Range(0, 4).Select(i => { Run("tap lineNumButton"); return Screen.uiLineRenderer.MaxLength; });
        Assert.Equal(new[] { 10, 6, 5, 20 }, lengths.ToArray());
        Assert.Equal("lineNum0", SpriteOf("lineNumButton"));
    }

    [Fact]
    public void MessagesGoToTheConsoleAndFpsTextsHideWithoutDebugView()
    {
        Enter("JL_DRONE");
        // A posted Message is added to the console text with a trailing newline. Without the debug
        // view both FPS texts stay hidden.
        NotificationCenter.Instance.Post("Message", "hello");
        Assert.Equal("hello\n", TextOf("consoleText"));
        Assert.False(Active("unityFPSText") || Active("fpsText"));
    }

    [Fact]
    public void DebugViewCountsTheFramesOfEachSecond()
    {
        // Set before Enter so that the screen shows the FPS texts. After 2 s the label holds the
        // frame count of a whole second, 60.
        App.showDebugView = true;
        Enter("JL_DRONE");
        Run("wait 2");
        Assert.Equal("Unity FPS: 60", TextOf("unityFPSText"));
    }
}
