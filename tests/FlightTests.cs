/*
 * Tests how the sticks, trims and mode buttons turn into the JieLi control bytes and flag bits in
 * Protocol. Each test enters the screen, touches, drags and releases the joystick areas at screen
 * pixels, and waits a frame or so before reading Protocol. Other tests open a UDP socket as the
 * drone to check which packets go out and to send status packets back. Several tests also check
 * that modes, speed and trims are kept in PlayerPrefs or FYDUIState across leaving and re-entering
 * the screen.
 */
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class FlightTests : AppTest
{
    [Fact]
    public void SticksAndTrimsMapOntoTheControlBytes()
    {
        // Stored before Enter so that the screen starts with speed index 1.
        PlayerPrefs.SetInt(Snap_SYSAREN_Controller.PREF_SPEED_INDEX, 1);
        Enter("JL_DRONE");
        // Neutral bytes: 128 for aileron, elevator and rudder, 0 for throttle, and 50 for the
        // cloud rotation.
        Assert.Equal(new byte[] { 128, 128, 0, 128 }, new[] { Protocol.AIL, Protocol.ELE, Protocol.THR, Protocol.RUDD });
        Assert.Equal(50, Protocol.CLOUDROT);
        Run("touch JoystickRightArea 960 300", "drag JoystickRightArea 1010 300", "wait 0.04");
        Assert.Equal(167, Protocol.AIL);
        // The last packet line carries 0xA7 = 167 for aileron and 0x32 = 50 for cloud rotation,
        // matching the Protocol fields.
        Assert.Equal("66 A7 80 00 80 00 32 95 99", Engine.log.Last(l => l.StartsWith("66 ")));
        Run("set AILSeekbar CurrentValue 3", "set RUDDSeekbar CurrentValue 2", "set CloudSeekbar CurrentValue 4", "wait 0.02");
        // Trims 3, 2 and 4 move aileron from 167 to 179, rudder from 128 to 133 and cloud rotation
        // from 50 to 70.
        Assert.Equal(new[] { 179, 133, 70 }, new[] { Protocol.AIL, Protocol.RUDD, Protocol.CLOUDROT });
        Run("drag JoystickRightArea 860 300", "wait 0.02");
        Assert.Equal(76, Protocol.AIL);
        Run("tap speedButton", "set AILSeekbar CurrentValue 10", "drag JoystickRightArea 1060 300", "wait 0.02");
        // With the next speed, a trim of 10 and a 100-pixel drag, aileron saturates at the byte
        // maximum of 255.
        Assert.Equal(255, Protocol.AIL);
    }

    [Fact]
    public void ThrottleComesFromTheLeftStickOrTheRightInRightHandMode()
    {
        // A 50-pixel drag on the left stick gives throttle 192. A 25-pixel drag on the right stick
        // gives elevator 128 - (int)26.4 = 102.
        Enter("JL_DRONE", "touch JoystickLeftArea 320 300", "drag JoystickLeftArea 320 350", "touch JoystickRightArea 960 300", "drag JoystickRightArea 960 275", "wait 0.02");
        Assert.Equal(192, Protocol.THR);
        Assert.Equal(128 - (int)(33 * 0.8), Protocol.ELE);
        // Right-hand mode swaps the roles of the sticks: the same drags now give throttle 96 and
        // elevator 193.
        FYDUIState.Instance.rightHandMode = true;
        Run("wait 0.02");
        Assert.Equal(96, Protocol.THR);
        Assert.Equal(193, Protocol.ELE);
        Run("drag JoystickRightArea 960 400", "wait 0.02");
        Assert.Equal(255, Protocol.THR);
    }

    [Fact]
    public void PacketsGoOutOnlyWhenVerifiedAndOffPacketsWhilePaused()
    {
        Enter("JL_DRONE");
        // The socket stands for the drone. Received drains what arrived and reports the sender's
        // endpoint.
        using (var drone = Drone())
        {
            Run("wait 0.2");
            Assert.Empty(Received(drone, out _));
            JLRemoteDevice.isVerified = true;
            Run("wait 0.2");
            var packets = Received(drone, out _);
            // About 20 ms per packet, so 0.2 s gives 4 to 6 packets once the link is verified.
            Assert.InRange(packets.Count, 4, 6);
            Assert.All(packets, p => Assert.Equal(Protocol.data, p));
            JLRemoteDevice.isVerified = false;
            // Once unverified and paused, the packets carry the neutral bytes from the first test:
            // 0x80 = 128 three times, 0 throttle and 0x32 = 50.
            Run("tap showHideButton", "wait 0.2");
            packets = Received(drone, out _);
            Assert.NotEmpty(packets);
            Assert.All(packets, p => Assert.Equal(new byte[] { 0x66, 0x80, 0x80, 0, 0x80, 0, 0x32, 0xB2, 0x99 }, p));
        }
    }

    [Fact]
    public void StatusPacketsSetPowerAndTakeOnePhotoPerPress()
    {
        Enter("JL_DRONE");
        using (var drone = Drone())
        {
            JLRemoteDevice.isVerified = true;
            Run("wait 0.1");
            Received(drone, out var client);
            // Sends to the endpoint taken from Received, then sleeps 50 ms so the reply can arrive
            // before one frame runs.
            void Status(params byte[] packet) { drone.Send(packet, packet.Length, client); Thread.Sleep(50); Run("wait 0.02"); }
            Status(0x66, 0x3E, 55, 0, 0, 1, 0, 0, 30);
            Assert.Equal(55, Snap.power);
            Assert.Equal(30, Snap.wifiPower);
            // The same press within 0.5 s takes no second photo. After a 0.5 s wait it takes one
            // more.
            Status(0x66, 0x3E, 55, 0, 0, 1, 0, 0, 30);
            Assert.Equal(1, Logged("SD card photo"));
            Run("wait 0.5");
            Status(0x66, 0x3E, 55, 0, 0, 1, 0, 0, 30);
            Assert.Equal(2, Logged("SD card photo"));
            // A packet with 0x10 as its second byte leaves the power at 55.
            Status(0x66, 0x10, 5, 0, 0, 1, 0, 0, 5);
            Assert.Equal(55, Snap.power);
        }
    }

    [Fact]
    public void TakeOffPulsesItsBitOnlyInStaticHeightMode()
    {
        // Take-off sets bit 2 for less than a second. Once static height is off, even a direct
        // TakeOff call leaves the bit clear.
        FYDUIState.Instance.staticHeightMode = true;
        Enter("JL_DRONE", "tap takeOffButton");
        Assert.Equal(2, Protocol.FLAG & 2);
        Run("wait 1");
        Assert.Equal(0, Protocol.FLAG & 2);
        Run("tap staticHeightButton");
        Snap.TakeOff();
        Assert.Equal(0, Protocol.FLAG & 2);
    }

    [Fact]
    public void NoHeadAndReturnAreHeldWhileOn()
    {
        // No-head sets bit 32 and return sets bit 16. Both stay set while on and clear when
        // toggled off.
        Enter("JL_DRONE", "tap moreButton", "tap noHeadButton", "tap returnButton", "wait 0.02");
        Assert.Equal(32 | 16, Protocol.FLAG & (32 | 16));
        Assert.Equal("openNoHeadSprite", SpriteOf("noHeadButton"));
        Run("tap noHeadButton", "tap returnButton", "wait 0.02");
        Assert.Equal(0, Protocol.FLAG & (32 | 16));
    }

    [Fact]
    public void TurnOutForcesThePushedChannelForAMomentAndDisarmsAfterFourSeconds()
    {
        // While bit 64 is set, elevator is forced to 0 whatever the stick does. After 0.35 s the
        // bit clears and the stick's own value, 45, comes back. A second tap followed by 4.1 s
        // leaves the button closed and the bit clear.
        Enter("JL_DRONE", "tap turnOutButton", "wait 0.02");
        Assert.Equal(64, Protocol.FLAG & 64);
        Run("touch JoystickRightArea 960 300", "drag JoystickRightArea 960 220", "wait 0.02");
        Assert.Equal(0, Protocol.ELE);
        Assert.Equal(64, Protocol.FLAG & 64);
        Run("wait 0.35");
        Assert.Equal(0, Protocol.FLAG & 64);
        Assert.Equal(45, Protocol.ELE);
        Run("tap turnOutButton", "wait 4.1");
        Assert.Equal(0, Protocol.FLAG & 64);
        Assert.Equal("closeTurnOut", SpriteOf("turnOutButton"));
    }

    [Fact]
    public void GyroscopePulsesCorrectionAndStaysLitUntilItEnds()
    {
        // Bit 128 and the open sprite last less than a second.
        Enter("JL_DRONE", "tap moreButton", "tap gyroscopeButton");
        Assert.Equal(128, Protocol.FLAG & 128);
        Assert.Equal("openGyroscopeSprite", SpriteOf("gyroscopeButton"));
        Run("wait 1");
        Assert.Equal(0, Protocol.FLAG & 128);
        Assert.Equal("closeGyroscopeSprite", SpriteOf("gyroscopeButton"));
    }

    [Fact]
    public void StaticHeightShowsItsButtonsAndSetsTheLeftStick()
    {
        // With static height off, the left stick rests at (0,-1). With it on, the stick springs
        // back vertically to zero.
        Enter("JL_DRONE");
        Assert.False(Active("takeOffButton"));
        Assert.Equal(new Vector2(0, -1), Left.InputVector);
        Run("tap staticHeightButton");
        Assert.True(Active("takeOffButton") && Active("landButton") && Active("stopButton"));
        Assert.True(Left.bounceVertical);
        Assert.Equal(Vector2.zero, Left.InputVector);
        Run("tap staticHeightButton");
        Assert.Equal(new Vector2(0, -1), Left.InputVector);
    }

    [Fact]
    public void GravityDrivesTheRightStickFromTheTilt()
    {
        // Tilt 0.3, 0.4 drives the right stick directly, and touches are ignored until gravity is
        // turned off. After that a 100-pixel drag gives full right, (1,0).
        Enter("JL_DRONE", "tap gravityButton", "tilt 0.3 0.4", "wait 0.02");
        Assert.Equal(new Vector2(0.3f, 0.4f), Right.InputVector);
        Run("touch JoystickRightArea 960 300", "drag JoystickRightArea 1060 300", "release JoystickRightArea 1060 300");
        Assert.Equal(new Vector2(0.3f, 0.4f), Right.InputVector);
        Run("tap gravityButton", "touch JoystickRightArea 960 300", "drag JoystickRightArea 1060 300");
        Assert.Equal(new Vector2(1, 0), Right.InputVector);
    }

    [Fact]
    public void SpeedCyclesAndIsKeptAcrossEntries()
    {
        // Each tap moves to the next speed sprite. The index is saved under PREF_SPEED_INDEX when
        // the screen is left and restored on entry.
        Enter("JL_DRONE", "tap speedButton");
        Assert.Equal("speed0", SpriteOf("speedButton"));
        Run("tap speedButton", "scene DHUFOMainScene", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt(Snap_SYSAREN_Controller.PREF_SPEED_INDEX));
        Enter("JL_DRONE");
        Assert.Equal(1, Snap.speedIndex);
        Assert.Equal("speed1", SpriteOf("speedButton"));
    }

    [Fact]
    public void InspectorSettingsAndSavedModesApplyOnEntry()
    {
        FYDUIState.Instance.staticHeightMode = true;
        FYDUIState.Instance.noHeadMode = true;
        // The inspector flags win over the shared state: low speed gives index 0 and static height
        // ends up off. The saved no-head mode still sets bit 32.
        Enter("JL_DRONE", "set SnapControlController isDefaultLowSpeed true", "set SnapControlController isStaticHeight true");
        Assert.Equal(0, Snap.speedIndex);
        Assert.False(Snap.StaticHeightMode);
        Assert.Equal(32, Protocol.FLAG & 32);
    }

    [Fact]
    public void TrimsAreKeptAndSoundTheirStops()
    {
        Enter("JL_DRONE");
        // A single step sounds turnClip. Reaching 10 and then -10 sounds middleClip twice. The
        // last value, -4, is kept both on the seekbar and in FYDUIState.
        Run("set ELESeekbar CurrentValue 1");
        Assert.Equal(1, Logged("Sound: turnClip"));
        Run("set ELESeekbar CurrentValue 10", "set ELESeekbar CurrentValue -10");
        Assert.Equal(2, Logged("Sound: middleClip"));
        Run("set ELESeekbar CurrentValue -4", "scene DHUFOMainScene", "wait 0.1");
        Enter("JL_DRONE");
        Assert.Equal(-4, Get<Seekbar>("ELESeekbar").CurrentValue);
        Assert.Equal(-4, FYDUIState.Instance.ELESeekbarValue);
    }

    [Fact]
    public void TouchAreaShowsItsStickWhereTheFingerLands()
    {
        Enter("JL_DRONE");
        Assert.False(Active("JoystickRight"));
        // The stick appears where the finger lands. A 300-pixel drag saturates at 1, and release
        // hides the stick and zeroes it.
        Run("touch JoystickRightArea 1000 200");
        Assert.True(Active("JoystickRight"));
        Assert.Equal(new Vector2(1000, 200), (Vector2)Right.transform.position);
        Run("drag JoystickRightArea 1300 200");
        Assert.Equal(new Vector2(1, 0), Right.InputVector);
        Run("release JoystickRightArea 1300 200");
        Assert.False(Active("JoystickRight"));
        Assert.Equal(Vector2.zero, Right.InputVector);
        Run("touch JoystickLeftArea 300 300", "drag JoystickLeftArea 300 250", "release JoystickLeftArea 300 250");
        // The left stick keeps its vertical value on release: a 50-pixel drag leaves (0,-0.5).
        Assert.Equal(new Vector2(0, -0.5f), Left.InputVector);
        Run("touch JoystickLeftArea 300 300");
        // A pointer leaving the area also hides the left stick.
        Engine.PointerExit(Obj("JoystickLeftArea"), Vector2.zero);
        Assert.False(Active("JoystickLeft"));
    }
}
