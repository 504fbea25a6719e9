/*
 * Tests the camera controls on the control screen, for the JieLi and Realtek devices. Each test
 * enters the screen on a chosen Wi-Fi name, sends taps, waits and settings through Run, and then
 * checks the log, the UI and the state of the JLRemoteDevice singleton and the controller. Photo
 * and record calls go to the SD card while the card is online and to the phone once the device
 * object's sdCardState is set offline. Phone recording runs over the live stream, so several tests
 * open the stream first or check that it closes. Other tests cover the connection error, take-over
 * and verification callbacks, which are invoked directly on the device.
 */
using JLGame;
using UnityEngine;
using Xunit;

public class CameraTests : AppTest
{
    /// <summary>
    /// Read fresh on each use, so it follows the singleton after CloseClient, CreateClient or a
    /// scene reload.
    /// </summary>
    static JLRemoteDevice Device { get { return JLRemoteDevice.GetInstance(); } }

    /// <summary>
    /// With the client closed, the photo tap gives only the connect toast. With the client open and
    /// the card online it takes one card photo with the shutter sound. With the card offline it
    /// takes a phone-side photo instead.
    /// </summary>
    [Fact]
    public void PhotoNeedsTheLinkAndGoesToTheCardOrThePhone()
    {
        Enter("JL_DRONE");
        Device.CloseClient();
        Run("tap photoButton");
        Assert.Equal(2, Logged("Toast: Please connect to the drone first"));
        Device.CreateClient();
        Run("tap photoButton");
        Assert.Equal(1, Logged("SD card photo"));
        Assert.Equal(1, Logged("Sound: shutterClip"));
        Assert.Equal(2, Logged("Toast: Photo saved to the SD card"));
        Run("set jieLiDeviceObj(Clone) sdCardState offline", "tap photoButton");
        Assert.Equal(1, Logged("Phone-side photo"));
        // An exact comparison keeps the longer "Photo saved to the SD card" lines out of this
        // count.
        Assert.Equal(2, Engine.log.FindAll(l => l == "Toast: Photo saved").Count);
    }

    /// <summary>
    /// CanvasGroup alpha stays in 0..1, so a sum of 0 means both groups are hidden and a sum of 2
    /// means both are fully shown again within 0.05 s.
    /// </summary>
    [Fact]
    public void RealtekPhotoBlinksTheControls()
    {
        Enter("ipcam_01", "tap photoButton");
        Assert.Equal(0, Screen.controlWrapper.alpha + Screen.topBarGroup.alpha);
        Run("wait 0.05");
        Assert.Equal(2, Screen.controlWrapper.alpha + Screen.topBarGroup.alpha);
    }

    [Fact]
    public void CardRecordingShowsTheMarkAndCountsHalfSeconds()
    {
        Enter("JL_DRONE", "tap recordButton");
        Assert.True(Active("recodingGroup"));
        Run("wait 1");
        // One second of recording leaves the counter at 1.5, while the label shows only whole
        // seconds, 00:01.
        Assert.Equal(1.5f, Get<RecordGroup>("recodingGroup").recordingTime);
        Assert.Equal("00:01", TextOf("recodingGroup"));
        Run("tap recordButton");
        Assert.False(Active("recodingGroup"));
        // Stopping hides the mark and also resets the counter to zero.
        Assert.Equal(0, Get<RecordGroup>("recodingGroup").recordingTime);
    }

    /// <summary>
    /// Phone recording needs the card offline and the stream open. The counter must lie between 1.5
    /// and the device's own recording time.
    /// </summary>
    [Fact]
    public void PhoneRecordingOpensTheStreamReadsTheDevicesTimeAndComesBack()
    {
        Enter("JL_DRONE");
        Run("set jieLiDeviceObj(Clone) sdCardState offline", "tap previewButton", "tap recordButton");
        Assert.True(Snap.rtPlayControl.IsRTStreamOpened && Device.IsRecording && Active("recodingGroup"));
        Run("wait 2");
        Assert.InRange(Get<RecordGroup>("recodingGroup").recordingTime, 1.5f, Device.GetRecordingTime());
        // Leaving for the menu and entering again must not stop the recording. After one more
        // second the counter is at least 2.5, so it resumed from the device's time and did not
        // restart at zero.
        Run("scene DHUFOMainScene", "wait 0.1");
        Enter("JL_DRONE", "wait 1");
        Assert.True(Active("recodingGroup"));
        Assert.InRange(Get<RecordGroup>("recodingGroup").recordingTime, 2.5f, Device.GetRecordingTime());
        Run("tap recordButton");
        Assert.False(Device.IsRecording || Active("recodingGroup"));
        // Once the client is closed, the record tap only shows the connect toast and starts
        // nothing.
        Device.CloseClient();
        Run("tap recordButton");
        Assert.False(Device.IsRecording);
        Assert.Equal(2, Logged("Toast: Please connect to the drone first"));
    }

    [Fact]
    public void PreviewAndSizeButtonsDriveTheStream()
    {
        // The first preview tap closes the stream that entering opened. The second opens it again
        // at 720P, which shows on both the preview sprite and the size label.
        Enter("JL_DRONE", "tap previewButton");
        Assert.False(Snap.rtPlayControl.IsRTStreamOpened);
        Assert.Equal("closePreviewSprite", SpriteOf("previewButton"));
        Run("tap previewButton", "tap sizeModeButton");
        Assert.Equal("openPreviewSprite", SpriteOf("previewButton"));
        Assert.Equal(1, Logged("Video stream opened at 720P"));
        Assert.Equal("720", TextOf("sizeModeButton"));
        Run("tap sizeModeButton");
        Assert.Equal("VGA", TextOf("sizeModeButton"));
        // With HD support turned off, the next size tap hides the size button altogether.
        Snap.rtPlayControl.IsSupportHD = false;
        Run("tap sizeModeButton");
        Assert.False(Active("sizeModeButton"));
        Assert.Equal(17, Device.frameRate);
    }

    [Fact]
    public void ReverseFlipsAndVrHidesAndLocksTheControls()
    {
        // Reverse is in the more menu, so that menu is opened first. In VR mode the first
        // background tap hides the controls and the top bar, and the second leaves the show/hide
        // button disabled until VR is turned off.
        Enter("JL_DRONE", "tap moreButton", "tap revButton");
        Assert.True(Snap.rtPlayControl.reverse);
        Run("tap vrButton", "tap background");
        Assert.True(Snap.rtPlayControl.VRMode);
        Assert.False(Active("controlWrapper"));
        Assert.Equal(0, Screen.topBarGroup.alpha);
        Run("tap background");
        Assert.False(Get<UnityEngine.UI.Button>("showHideButton").interactable);
        Run("tap vrButton");
        Assert.False(Snap.rtPlayControl.VRMode);
        Assert.True(Active("controlWrapper"));
        Assert.True(Get<UnityEngine.UI.Button>("showHideButton").interactable);
    }

    [Fact]
    public void DeviceTakenByAnotherPhoneOffersOnlyToQuit()
    {
        Enter("JL_DRONE");
        // Stands in for the device reporting that another phone holds it. The dialog then offers a
        // single button, and that button quits.
        Device.onReceive.Invoke(new JLMessage(JLCommon.CMD_APP_REQUEST_CONNECTION, JLCommon.ARGS_DEVICE_HAS_TAKEN));
        Assert.Equal("设备被其他人占用", TextOf("Dialog"));
        Run("tap DialogButton0");
        Assert.True(Engine.quit);
    }

    /// <summary>
    /// After a device error, only a Wi-Fi name of the JieLi kind leads to a reconnect. In both
    /// cases the app stays on the control screen.
    /// </summary>
    [Theory]
    [InlineData("JL_DRONE", true)]
    [InlineData("HomeNet", false)]
    public void DeviceErrorReconnectsOnAJieLiNetwork(string ssid, bool reconnects)
    {
        Enter("JL_DRONE");
        Device.CloseClient();
        NativeHelper.wifiSSID = ssid;
        Device.onError.Invoke("timeout");
        Assert.Equal(reconnects, Device.isConnected);
        Run("wait 0.1");
        Assert.Equal("DHUFOControl", Scene);
    }

    [Fact]
    public void FailedDeviceCheckQuits()
    {
        Enter("JL_DRONE");
        // The verification callback quits only when it reports false.
        Device.onVerifyDevcie.Invoke(true);
        Assert.False(Engine.quit);
        Device.onVerifyDevcie.Invoke(false);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void FocusStopsAndRestartsTheStreamAndEndsPhoneRecording()
    {
        Enter("JL_DRONE");
        // Losing focus closes the stream, ends the phone recording and hides its mark. Regaining
        // focus reopens only the stream.
        Run("set jieLiDeviceObj(Clone) sdCardState offline", "tap recordButton", "focus false");
        Assert.False(Snap.rtPlayControl.IsRTStreamOpened || Device.IsRecording || Active("recodingGroup"));
        Run("focus true");
        Assert.True(Snap.rtPlayControl.IsRTStreamOpened);
    }

    [Fact]
    public void LeavingTheScreenSavesTheModes()
    {
        // No-head mode is written to PlayerPrefs as 1 when the scene changes away from the control
        // screen.
        Enter("JL_DRONE", "tap moreButton", "tap noHeadButton", "scene DHUFOMainScene");
        Assert.Equal(1, PlayerPrefs.GetInt("fyd_noHeadMode"));
    }
}
