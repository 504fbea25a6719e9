using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flies a Realtek drone with the SYSAREN protocol: the sticks set AIL, ELE, THR and RUDD, and
/// a packet goes out through dataClient every duration seconds unless paused.
/// </summary>
public class Realtek_SYSAREN_Controller : ProtocolController
{
    public float duration = 0.04f;
    public Joystick leftJoystick;
    public Joystick rightJoystick;
    public GameObject recodingGroup;
    public string controlScene;
    public bool isDefaultVGA;
    public Text usedTimeText;
    public RealtekRTPlayControl rtPlayControl;

    private SYSAREN_Protocol protocol;
    private float cost;

    void Start()
    {
        protocol = SYSAREN_Protocol.Instance;
        dataClient.InitSocket();
    }

    void Update()
    {
        protocol.AIL = Axis(rightJoystick.Horizontal());
        protocol.ELE = Axis(rightJoystick.Vertical());
        protocol.THR = Axis(leftJoystick.Vertical());
        protocol.RUDD = Axis(leftJoystick.Horizontal());
    }

    /// <summary>Maps a stick axis from -1..1 onto 0..255.</summary>
    private static byte Axis(float value)
    {
        return (byte)Math.Max(0, Math.Min(255, (int)((value + 1) * 0.5f * 256f)));
    }

    void FixedUpdate()
    {
        cost += Time.fixedDeltaTime;
        if (cost >= duration)
        {
            cost = 0;
            if (!pause)
            {
                dataClient.Send(protocol.ToString());
            }
        }
    }

    public void ShowToast(string text)
    {
        Toast.ShowToast(text, 1);
    }

    /// <summary>Syncs the device clock again and toasts the answer.</summary>
    public void ReConnectRealteck()
    {
        if (RealtekRemoteDevice.GetInstance() == null)
        {
            return;
        }
        RealtekRemoteDevice.GetInstance().SetTime((string error, string msg) =>
        {
            ShowToast(string.IsNullOrEmpty(error) ? "设置时间:" + msg : error);
        });
    }
}
