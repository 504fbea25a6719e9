/*
 * Tests voice commands through the PocketSphinx singleton and the drawing mode on the control
 * screen. Spoken words are fed in with "say", and the tests check flag pulses, stick pushes and
 * how long each lasts. Drawing tests trace a path on the line renderer and check that the right
 * stick and the little drone follow it. Other tests cover the clearing done on leaving drawing
 * mode and the bound set by MaxLength.
 */
using UnityEngine;
using Xunit;

public class VoiceAndDrawingTests : AppTest
{
    /// <summary>
    /// Read fresh on each use.
    /// </summary>
    static PocketSphinx Sphinx { get { return PocketSphinx.Instance; } }

    [Theory]
    [InlineData(I18n.ZH_CN, "zh-ptm")]
    [InlineData(I18n.EN_US, "en")]
    public void VoiceButtonListensWithTheLocalesModel(string locale, string model)
    {
        // The locale is set before Enter so the recogniser loads the matching model. The speech
        // text hides after 4 s while listening goes on until the next tap.
        I18n.Instance.CurrentLocale = locale;
        Enter("JL_DRONE", "tap moreButton", "tap voiceButton");
        Assert.Equal(model, Sphinx.model);
        Assert.True(Sphinx.isRecognizing && Active("speechText"));
        Assert.Equal("closeSpeechSprite", SpriteOf("voiceButton"));
        Run("wait 4");
        Assert.False(Active("speechText"));
        Run("tap voiceButton");
        Assert.False(Sphinx.isRecognizing);
        Assert.Equal("openSpeechSprite", SpriteOf("voiceButton"));
    }

    [Theory]
    [InlineData("takeoff", 2)]
    [InlineData("一键降落", 4)]
    [InlineData("stop", 8)]
    public void SpokenCommandsPulseTheirFlag(string words, int flag)
    {
        // Each command pulses its bit and shows one toast. After a second, bits 2, 4 and 8 (mask
        // 14) are all clear, even with the later results that were invoked directly.
        FYDUIState.Instance.staticHeightMode = true;
        Enter("JL_DRONE", "tap moreButton", "tap voiceButton", "say " + words);
        Assert.Equal(flag, Protocol.FLAG & flag);
        Assert.Equal(1, Logged("Toast: "));
        Sphinx.onParticalResult.Invoke("takeoff");
        Sphinx.onResult.Invoke("land");
        Run("wait 1");
        Assert.Equal(0, Protocol.FLAG & 14);
    }

    /// <summary>
    /// Up and down push the left stick fully for 0.5 s. The other moves push the right stick
    /// halfway for 2 s. The stick still holds 0.1 s before the end and is zero after it.
    /// </summary>
    [Theory]
    [InlineData("higher", true, 0, 1, 0.5f)]
    [InlineData("低一点", true, 0, -1, 0.5f)]
    [InlineData("forward", false, 0, 0.5f, 2)]
    [InlineData("向后", false, 0, -0.5f, 2)]
    [InlineData("go left", false, -0.5f, 0, 2)]
    [InlineData("向右", false, 0.5f, 0, 2)]
    public void SpokenMovesPushAStickForAWhile(string words, bool left, float x, float y, float seconds)
    {
        Enter("JL_DRONE", "tap staticHeightButton", "tap moreButton", "tap voiceButton", "say " + words);
        var stick = left ? Left : Right;
        Assert.Equal(new Vector2(x, y), stick.InputVector);
        Run("wait " + (seconds - 0.1f));
        Assert.Equal(new Vector2(x, y), stick.InputVector);
        Run("wait 0.1");
        Assert.Equal(Vector2.zero, stick.InputVector);
    }

    [Fact]
    public void ListeningNarrowsTheRangeAndEndsWithStaticHeight()
    {
        // While listening, a full right drag yields 180 for aileron. Turning static height off
        // also stops recognition.
        Enter("JL_DRONE", "tap staticHeightButton", "tap moreButton", "tap voiceButton",
            "touch JoystickRightArea 960 300", "drag JoystickRightArea 1060 300", "wait 0.02");
        Assert.Equal(179 + 1, Protocol.AIL);
        Run("tap staticHeightButton");
        Assert.False(Sphinx.isRecognizing);
    }

    [Fact]
    public void DrawnPathIsFlownByTheRightStick()
    {
        Enter("JL_DRONE", "tap moreButton", "tap drawingButton");
        Assert.True(Active("uiLineRenderer") && Active("littleDrone"));
        Assert.Equal(0, Get<CanvasGroup>("dirJoystickGroup").alpha);
        // In drawing mode a touch on the right area shows no stick. A line drawn in the left half
        // leaves the stick at zero.
        Run("touch JoystickRightArea 960 300");
        Assert.False(Active("JoystickRight"));
        Run("touch uiLineRenderer 300 300", "drag uiLineRenderer 400 300", "release uiLineRenderer 400 300", "wait 0.1");
        Assert.Equal(Vector2.zero, Right.InputVector);
        Run("touch uiLineRenderer 700 300", "drag uiLineRenderer 800 300", "drag uiLineRenderer 900 300", "release uiLineRenderer 900 300", "wait 0.1");
        // A path drawn in the right half is flown at x 0.4, which gives aileron 151. The little
        // drone is partway along after 0.1 s and at the end point once the path is done.
        Assert.Equal(new Vector2(0.4f, 0), Right.InputVector);
        Assert.Equal(151, Protocol.AIL);
        Assert.InRange(Obj("littleDrone").transform.position.x, 720, 740);
        Run("wait 1");
        Assert.Equal(Vector2.zero, Right.InputVector);
        Assert.Equal(new Vector2(900, 300), (Vector2)Obj("littleDrone").transform.position);
    }

    [Fact]
    public void RightHandModeDrawsInTheLeftHalf()
    {
        // In right-hand mode a path in the left half is accepted.
        FYDUIState.Instance.rightHandMode = true;
        Enter("JL_DRONE", "tap moreButton", "tap drawingButton", "touch uiLineRenderer 300 300", "drag uiLineRenderer 400 300",
            "release uiLineRenderer 400 300", "wait 0.1");
        Assert.Equal(new Vector2(0.4f, 0), Right.InputVector);
    }

    [Fact]
    public void LeavingDrawingClearsTheLineHidesTheDroneAndCentresTheStick()
    {
        // Leaving drawing hides the line and the drone, empties the points, zeroes the stick and
        // shows the joystick group again.
        Enter("JL_DRONE", "tap moreButton", "tap drawingButton", "touch uiLineRenderer 700 300", "drag uiLineRenderer 800 300",
            "release uiLineRenderer 800 300", "wait 0.1", "tap drawingButton");
        Assert.False(Active("uiLineRenderer") || Active("littleDrone"));
        Assert.Empty(Screen.uiLineRenderer.points);
        Assert.Equal(Vector2.zero, Right.InputVector);
        Assert.Equal(1, Get<CanvasGroup>("dirJoystickGroup").alpha);
    }

    [Fact]
    public void PausingOrStoppingLeavesDrawingMode()
    {
        FYDUIState.Instance.staticHeightMode = true;
        // Stop, and pausing through the show/hide button, each end drawing mode.
        Enter("JL_DRONE", "tap moreButton", "tap drawingButton", "tap stopButton");
        Assert.False(Snap.drawingMode);
        Run("tap drawingButton", "tap showHideButton", "wait 0.02");
        Assert.False(Snap.drawingMode);
    }

    [Fact]
    public void MaxLengthBoundsThePointsKept()
    {
        // Three line taps set MaxLength to 5. One touch and nine drags produce ten points, of
        // which only five are kept.
        Enter("JL_DRONE", "tap lineNumButton", "tap lineNumButton", "tap lineNumButton", "tap moreButton", "tap drawingButton",
            "touch uiLineRenderer 700 300");
        for (int x = 710; x < 800; x += 10) Run("drag uiLineRenderer " + x + " 300");
        Assert.Equal(5, Screen.uiLineRenderer.points.Count);
    }
}
