using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test is a new run of the app: the engine, PlayerPrefs and every static of the
/// app, stubs and engine as they were at the first test. Commands drive it as host/ does.</summary>
public abstract class AppTest : IDisposable
{
    static readonly List<KeyValuePair<FieldInfo, object>> statics = Snapshot();
    protected readonly Commands app = new Commands(false);

    static List<KeyValuePair<FieldInfo, object>> Snapshot()
    {
        Scenes.Register();
        return new[] { typeof(App), typeof(NativeHelper), typeof(Engine) }.SelectMany(t => t.Assembly.GetTypes())
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
    }

    protected AppTest()
    {
        Engine.Reset();
        foreach (var s in statics) s.Key.SetValue(null, s.Value);
        Engine.onLog = null;
    }

    /// <summary>No script may have thrown: the engine logs what Unity would log.</summary>
    public void Dispose()
    {
        var thrown = Engine.log.FirstOrDefault(l => l.Contains("Exception:"));
        Engine.Reset();
        Assert.Null(thrown);
    }

    protected void Run(params string[] lines) { foreach (var l in lines) app.Run(l); }
    /// <summary>Joins the network and opens the control screen: the `set` lines are Inspector
    /// values before it wakes, the others run once it has started.</summary>
    protected void Enter(string ssid, params string[] more)
    {
        Run("wifi " + ssid, "scene DHUFOControl");
        Run(more.Where(l => l.StartsWith("set ")).ToArray());
        Run("wait 0.1");
        Run(more.Where(l => !l.StartsWith("set ")).ToArray());
    }
    protected static GameObject Obj(string name) { return Commands.Find(name); }
    protected static T Get<T>(string name) where T : class { return Obj(name).GetComponent<T>(); }
    protected static bool Active(string name) { return Engine.Objects().Any(o => o.name == name && o.activeInHierarchy); }
    protected static string SpriteOf(string name) { return Get<Image>(name).sprite.name; }
    protected static string TextOf(string name) { return Obj(name).GetComponentInChildren<Text>().text; }
    protected static int Logged(string text) { return Engine.log.Count(l => l.Contains(text)); }
    protected static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
    protected static SnapControlController Screen { get { return Get<SnapControlController>("SnapControlController"); } }
    protected static Snap_SYSAREN_Controller Snap { get { return Get<Snap_SYSAREN_Controller>("jieLiProtocolObj(Clone)"); } }
    protected static SYSAREN_Protocol Protocol { get { return SYSAREN_Protocol.Instance; } }
    protected static Joystick Left { get { return Get<Joystick>("JoystickLeft"); } }
    protected static Joystick Right { get { return Get<Joystick>("JoystickRight"); } }

    /// <summary>A UDP socket on loopback playing the drone, and the dataClient pointed at it.</summary>
    protected static UdpClient Drone()
    {
        var drone = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        Get<CustomDataClient>("dataClient").port = ((IPEndPoint)drone.Client.LocalEndPoint).Port;
        return drone;
    }

    protected static List<byte[]> Received(UdpClient drone, out IPEndPoint from)
    {
        var packets = new List<byte[]>();
        from = null;
        while (drone.Client.Poll(100000, SelectMode.SelectRead)) packets.Add(drone.Receive(ref from));
        return packets;
    }
}
