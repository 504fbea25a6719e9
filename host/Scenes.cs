// The scenes, built as their scene files would hold them: each object with its components,
// its Inspector values and the listeners the scene file wires.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code. Register ties every scene name to the builder that Engine
/// runs when it loads that scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These scenes get an empty builder, so loading one of them creates no objects.
    /// </summary>
    public static readonly string[] Empty = { "Simulator", "MediaBrowser", "DHUFOHelp", "VALLATROHelp", "Settings", "RealtekSettings" };

    public static void Register()
    {
        // Launch holds a single object with DHLanuch, whose videoName is set after the component
        // is added.
        Engine.RegisterScene("Launch", () => Make("Launch", null, typeof(DHLanuch)).GetComponent<DHLanuch>().videoName = "launch.mp4");
        Engine.RegisterScene("DHUFOMainScene", () => Menu<DHUFOMainController>());
        Engine.RegisterScene("VALLATROMainScene", () => Menu<VALLATROMainController>());
        foreach (var name in new[] { "DHUFOControl", "VALLATROControl", "Control" })
        {
            // The loop name is copied, so each builder hands its own scene name to Control, which
            // stores it in controlScene.
            string scene = name;
            Engine.RegisterScene(scene, () => Control(scene));
        }
        foreach (var name in Empty) Engine.RegisterScene(name, () => { });
    }

    /// <summary>
    /// Components are added in the order given; a null parent leaves the object at the root.
    /// </summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    static RectTransform Rect(GameObject go, float x, float y, float width, float height)
    {
        // The cast assumes the object's transform is a RectTransform. Position is the rect's
        // centre in screen points, so Rect(go, 640, 360, 1280, 720) covers the default 1280 by 720
        // screen.
        var rect = (RectTransform)go.transform;
        rect.position = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    public static Button Btn(string name, Transform parent)
    {
        // The child is named Text, so code that looks for a Text among the button's children finds
        // it.
        var button = Make(name, parent, typeof(Image), typeof(Button));
        Make("Text", button.transform, typeof(Text));
        return button.GetComponent<Button>();
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Names count from 0, so Sprites("power", 5) gives power0 to power4.
        return Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();
    }

    /// <summary>Fills each empty public reference of c, or only those named, with a plain object
    /// named after the field: a Button has an Image and a Text child, a Seekbar a Text child, a
    /// Switch a knob; a Sprite or AudioClip is a blank placeholder.</summary>
    static void Fill(Component c, Transform parent, params string[] only)
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // When names are given, every field not among them is passed over.
            if (only.Length > 0 && !only.Contains(f.Name)) continue;
            // Only UnityEngine.Object fields are filled, and a field that already holds an object
            // is kept. References set earlier in Control therefore survive later Fill calls, and
            // only empty ones get new objects.
            if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || (UnityEngine.Object)f.GetValue(c)) continue;
            object value;
            if (f.FieldType == typeof(Sprite)) value = new Sprite(f.Name);
            else if (f.FieldType == typeof(AudioClip)) value = new AudioClip(f.Name);
            else if (f.FieldType == typeof(Button)) value = Btn(f.Name, parent);
            else if (f.FieldType == typeof(GameObject)) value = Make(f.Name, parent);
            else if (typeof(Transform).IsAssignableFrom(f.FieldType)) value = Make(f.Name, parent).transform;
            else
            {
                // Any other Object type is added as a component to a new object under parent, and
                // that component is stored.
                var go = Make(f.Name, parent, f.FieldType);
                if (f.FieldType == typeof(Seekbar)) Make("Text", go.transform, typeof(Text));
                if (f.FieldType == typeof(Switch)) go.GetComponent<Switch>().knob = (RectTransform)Make("knob", go.transform).transform;
                value = go.GetComponent(f.FieldType);
            }
            f.SetValue(c, value);
        }
    }

    static string[] SpriteFields(Component c)
    {
        // GetFields() with no flags gives public fields, so this lists only the public Sprite
        // fields; a Fill given these names leaves every other reference empty.
        return c.GetType().GetFields().Where(f => f.FieldType == typeof(Sprite)).Select(f => f.Name).ToArray();
    }

    static void Menu<T>() where T : MonoBehaviour
    {
        // The canvas is a root object. The controller sits under it beside a NativeHelper, and
        // Fill makes all of its empty references there.
        var canvas = Make("Canvas", null).transform;
        var controller = Make(typeof(T).Name, canvas, typeof(T), typeof(NativeHelper)).GetComponent<T>();
        Fill(controller, canvas);
        // T must declare a public field named playButton; Fill has already made it a Button, and
        // its click sends play to the controller.
        var play = (Button)typeof(T).GetField("playButton").GetValue(controller);
        play.onClick.AddListener(() => controller.SendMessage("play"));
        foreach (var method in new[] { "openWifiSetting", "openSimulator", "openMedia", "openHelp", "openSetting", "Quit" })
        {
            string m = method;
            // Each extra button is named after its method plus Button, such as openHelpButton, and
            // a click on it sends that method name to the controller.
            Btn(m + "Button", canvas).onClick.AddListener(() => controller.SendMessage(m));
        }
    }

    /// <summary>
    /// These are SnapControlController field names. Control fills the TopBar names under
    /// topBarGroup, the MoreMenu names under moreMenuGroup and the Controls names under
    /// controlWrapper.
    /// </summary>
    static readonly string[] TopBar = { "showHideButton", "vrButton", "previewButton", "photoButton", "recordButton", "sizeModeButton",
        "simulatorButton", "lineNumButton", "powerImg", "wifiPowerImg", "powerText", "wifiPowerText", "usedTimeText",
        "fpsText", "delayText", "unityFPSText" };
    static readonly string[] MoreMenu = { "revButton", "noHeadButton", "gyroscopeButton", "voiceButton", "drawingButton", "returnButton" };
    static readonly string[] Controls = { "takeOffButton", "landButton", "turnOutButton", "stopButton", "staticHeightButton",
        "gravityButton", "speedButton", "moreButton", "speechText", "AILSeekbar", "ELESeekbar", "RUDDSeekbar", "CloudSeekbar",
        "CenterGroup", "CloduButton" };

    static void Control(string scene)
    {
        var canvasObject = Make("Canvas", null);
        // Screen.width / 2 is integer division; at 1280 by 720 the canvas is centred at (640, 360)
        // and covers the whole screen.
        var canvas = Rect(canvasObject, Screen.width / 2, Screen.height / 2, Screen.width, Screen.height);
        var c = Make("SnapControlController", canvas, typeof(SnapControlController), typeof(NativeHelper)).GetComponent<SnapControlController>();
        c.controlScene = scene;

        var background = Btn("background", canvas);
        Rect(background.gameObject, Screen.width / 2, Screen.height / 2, Screen.width, Screen.height);
        background.onClick.AddListener(c.OnTouchedMain);
        c.background = background.transform;

        // The groups must exist before the Fill calls below, because those calls parent the
        // buttons under them.
        c.topBarGroup = Make("topBarGroup", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        c.borderGroup = Make("borderGroup", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        c.controlWrapper = Make("controlWrapper", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        var wrapper = c.controlWrapper.transform;
        c.moreMenuGroup = Make("moreMenuGroup", wrapper);
        Fill(c, c.topBarGroup.transform, TopBar);
        Fill(c, c.moreMenuGroup.transform, MoreMenu);
        Fill(c, wrapper, Controls);

        // The group is stored on c inside the call and also passed to Stick; on a 1280-wide screen
        // the left stick sits at x 320 and the right one at 960.
        c.leftJoystick = Stick(c.gasJoystickGroup = Make("gasJoystickGroup", wrapper, typeof(CanvasGroup)), "JoystickLeft", Screen.width / 4);
        c.rightJoystick = Stick(c.dirJoystickGroup = Make("dirJoystickGroup", wrapper, typeof(CanvasGroup)), "JoystickRight", Screen.width * 3 / 4);

        c.littleDrone = Make("littleDrone", canvas, typeof(Image), typeof(MoveOnPath)).GetComponent<Image>();
        c.uiLineRenderer = Make("uiLineRenderer", canvas, typeof(UILineRenderer)).GetComponent<UILineRenderer>();
        Rect(c.uiLineRenderer.gameObject, Screen.width / 2, Screen.height / 2, Screen.width, Screen.height);
        // The line renderer drives the same MoveOnPath that sits on littleDrone.
        c.uiLineRenderer.littleDrone = c.littleDrone.GetComponent<MoveOnPath>();
        c.recodingGroup = Make("recodingGroup", canvas, typeof(RecordGroup), typeof(Text));
        c.dataClient = Make("dataClient", canvas, typeof(CustomDataClient)).GetComponent<CustomDataClient>();
        Fill(Make("AudioManager", canvas, typeof(AudioManager)).GetComponent<AudioManager>(), canvas);
        // CloudSeekbar was made by the Controls Fill above, so this line must come after it; the
        // bar starts hidden.
        c.CloudSeekbar.gameObject.SetActive(false);

        // There are four lineNum sprites and five each for power and wifiPower, named lineNum0,
        // power0 and so on.
        c.lineNumSps = Sprites("lineNum", 4);
        c.powerSps = Sprites("power", 5);
        c.wifiPowerSps = Sprites("wifiPower", 5);

        // SnapBtn is added to the Button made by the TopBar Fill, and its own references are
        // filled under the canvas; a photo click then goes to SnapBtn rather than to the
        // controller.
        c.photoButton.gameObject.AddComponent<SnapBtn>();
        Fill(c.photoButton.GetComponent<SnapBtn>(), canvas);
        c.photoButton.onClick.AddListener(c.photoButton.GetComponent<SnapBtn>().OnButtonTouch);
        c.showHideButton.onClick.AddListener(c.OnHideControlButtonClick);
        c.lineNumButton.onClick.AddListener(c.OnLineNumButtouTouch);
        c.CloduButton.onClick.AddListener(c.OnCloudButtonTouch);
        c.simulatorButton.onClick.AddListener(c.OpenSimulatorScene);
        // These three buttons are not controller fields; they are named objects that carry
        // listeners and can be tapped by name.
        Btn("backButton", c.topBarGroup.transform).onClick.AddListener(c.OnBack);
        Btn("settingButton", c.topBarGroup.transform).onClick.AddListener(c.OpenSetting);
        Btn("mediaButton", c.topBarGroup.transform).onClick.AddListener(c.OpenMediaBrowserScene);

        // Each device, video-view and protocol object is a root object whose factory is handed to
        // Engine.Asset; c keeps whatever Engine.Asset returns.
        c.jieLiDeviceObj = Engine.Asset(() => Make("jieLiDeviceObj", null, typeof(JLRemoteDevice)));
        c.realtekDeviceObj = Engine.Asset(() => Make("realtekDeviceObj", null, typeof(RealtekRemoteDevice)));
        c.jieLiRTViewObj = Engine.Asset(() => Make("jieLiRTViewObj", null, typeof(JLRTPlayControl)));
        c.realtekRTViewObj = Engine.Asset(() => Make("realtekRTViewObj", null, typeof(RealtekRTPlayControl)));
        c.jieLiProtocolObj = Engine.Asset(() =>
        {
            var go = Make("jieLiProtocolObj", null, typeof(Snap_SYSAREN_Controller), typeof(NativeHelper));
            var controller = go.GetComponent<Snap_SYSAREN_Controller>();
            // speedSps and toastPrefab are set before Fill, so they are kept. Fill then adds only
            // sprites, leaving the controller's buttons and other references empty.
            controller.speedSps = Sprites("speed", 3);
            controller.toastPrefab = Make("Toast", null, typeof(Text), typeof(Toast));
            Fill(controller, null, SpriteFields(controller));
            return go;
        });
        c.realtekprotocolObj = Engine.Asset(() =>
        {
            var go = Make("realtekprotocolObj", null, typeof(Realtek_SYSAREN_Controller), typeof(NativeHelper));
            Fill(go.GetComponent<Realtek_SYSAREN_Controller>(), null, SpriteFields(go.GetComponent<Realtek_SYSAREN_Controller>()));
            return go;
        });
        // This last Fill creates, under the canvas, every reference the steps above left empty;
        // references already set stay as they are.
        Fill(c, canvas);
    }

    /// <summary>A SnapJosticMode touch area over one half of the screen, holding its stick.</summary>
    static Joystick Stick(GameObject group, string name, float x)
    {
        // The area is half the screen wide and full height, centred at x; for the left stick on a
        // 1280 by 720 screen it spans x 0 to 640 and is centred at (320, 360).
        var area = Make(name + "Area", group.transform, typeof(Image), typeof(SnapJosticMode));
        Rect(area, x, Screen.height / 2, Screen.width / 2, Screen.height);
        area.GetComponent<SnapJosticMode>().jostickName = name;
        var stick = Make(name, area.transform, typeof(Image), typeof(Joystick));
        // The 200 by 200 stick sits a quarter of the way up, at (x, 180), with an Image child set
        // as its handle.
        Rect(stick, x, Screen.height / 4, 200, 200);
        var joystick = stick.GetComponent<Joystick>();
        joystick.handle = (RectTransform)Make("handle", stick.transform, typeof(Image)).transform;
        return joystick;
    }
}
