/*
 * Tests the Realtek controller: stick packets, pausing, the reconnect toast with its delayed clock
 * sync, and the swap of device and controller when the network changes between ipcam and JL names.
 * The controller is looked up by its cloned object name each time.
 */
using System.Linq;
using Xunit;

public class RealtekTests : AppTest
{
    /// <summary>
    /// Looked up on each use, because scene reloads and network changes replace the object.
    /// </summary>
    static Realtek_SYSAREN_Controller Controller { get { return Get<Realtek_SYSAREN_Controller>("realtekprotocolObj(Clone)"); } }

    [Fact]
    public void SticksFlyEvenWithTheControlsHiddenButNotWhilePaused()
    {
        // Hiding the controls leaves the Realtek controller unpaused, so the dragged stick still
        // reaches the drone, with 0xC0 in the second byte. Setting pause stops all packets.
        Enter("ipcam_01", "touch JoystickRightArea 960 300", "drag JoystickRightArea 1010 300", "tap showHideButton");
        Assert.False(Controller.pause);
        using (var drone = Drone())
        {
            Run("wait 0.2");
            var packets = Received(drone, out _);
            Assert.InRange(packets.Count, 4, 6);
            Assert.Equal(new byte[] { 0x66, 0xC0, 0x80, 0x80, 0x80, 0x00, 0x32, 0x72, 0x99 }, packets.Last());
            Controller.pause = true;
            Run("wait 0.2");
            Assert.Empty(Received(drone, out _));
        }
    }

    [Fact]
    public void RealtekNetworkAgainToastsThenSyncsTheClock15SecondsLater()
    {
        // Joining another ipcam network toasts at once. The clock toast comes only after 15 s:
        // none at 14.9 s, one at 15.1 s.
        Enter("ipcam_01", "wifi ipcam_02");
        Assert.Equal(1, Logged("Toast: 链接上WiFi！"));
        Run("wait 14.9");
        Assert.Equal(0, Logged("Toast: 设置时间:"));
        Run("wait 0.2");
        Assert.Equal(1, Logged("Toast: 设置时间:"));
    }

    [Fact]
    public void EachEntryOrChangeOfNetworkKeepsOnlyItsOwnKindOfDeviceAndController()
    {
        Enter("JL_DRONE");
        Run("scene DHUFOMainScene", "wait 0.1");
        Enter("ipcam_01");
        Assert.Null(JLRemoteDevice.GetInstance());
        Assert.NotNull(RealtekRemoteDevice.GetInstance());
        // Changing to a JL network removes the Realtek singleton and controller and connects the
        // JieLi device. Changing back swaps them again and then syncs the clock once.
        Run("wifi JL_DRONE", "wait 0.1");
        Assert.Null(RealtekRemoteDevice.GetInstance());
        Assert.True(JLRemoteDevice.GetInstance().isConnected);
        Assert.True(!Active("realtekprotocolObj(Clone)") && Snap != null);
        Run("wifi ipcam_02", "wait 15.1");
        Assert.True(Controller != null && !Active("jieLiProtocolObj(Clone)"));
        Assert.Equal(1, Logged("Toast: 设置时间:"));
    }
}
