// Stand-in for the JieLi camera SDK, the drone's camera board: the device link, its SD card,
// phone-side photos and recordings, and the live video view. No board is reached; the
// answers follow the Inspector values (sdCardState, IsSupportHD).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JLGame
{
    public static class JLCommon
    {
        public const string CMD_SDCARD_STATE = "SDCARD_STATE";
        public const string CMD_APP_REQUEST_CONNECTION = "APP_REQUEST_CONNECTION";
        public const string ARGS_SDCARD_ONLINE = "online";
        public const string ARGS_SDCARD_OFFLINE = "offline";
        public const string ARGS_DEVICE_HAS_TAKEN = "device_has_taken";
        public const string ARGS_RT_STREAM_VGA = "VGA";
        public const string ARGS_RT_STREAM_720P = "720P";
        public const string ARGS_TAKE_PHOTO_SUCCESS = "take_photo_success";
        public const string ARGS_START_RECORD_SUCCESS = "start_record_success";
        public const string ARGS_STOP_RECORD_SUCCESS = "stop_record_success";
        public const string ARGS_IN_RECORDING = "in_recording";
        public const string ARGS_FAILED = "failed";
    }

    public class JLMessage
    {
        public string name;
        public string[] args;
        public JLMessage(string name, params string[] args) { this.name = name; this.args = args; }
    }
}

public static class JLBridge
{
    public static bool is1080;
    public static void Open1080(bool open)
    {
        is1080 = open;
        Debug.Log("JLBridge 1080: " + open);
    }
}

public class JLRemoteDevice : MonoBehaviour
{
    private static JLRemoteDevice instance;
    /// <summary>The device check. Nothing here sets it.</summary>
    public static bool isVerified = false;

    public bool isConnected;
    public int frameRate = 25;
    public string sdCardState = JLGame.JLCommon.ARGS_SDCARD_ONLINE;
    public string sdCardRecordState = "";
    public UnityEvent onConnect = new UnityEvent();
    public UnityEvent<string> onError = new UnityEvent<string>();
    public UnityEvent<JLGame.JLMessage> onReceive = new UnityEvent<JLGame.JLMessage>();
    public UnityEvent onTakePhoto = new UnityEvent();
    public UnityEvent<bool> onVerifyDevcie = new UnityEvent<bool>();
    private float recordStart = -1;

    public static JLRemoteDevice GetInstance() { return instance; }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Destroy()
    {
        Destroy(gameObject);
        instance = null;
    }

    public void CreateClient()
    {
        Debug.Log("JieLi client connected");
        isConnected = true;
        onConnect.Invoke();
    }

    public void CloseClient()
    {
        Debug.Log("JieLi client closed");
        isConnected = false;
    }

    public void GetSDCardState(Action<JLGame.JLMessage> callback)
    {
        var msg = new JLGame.JLMessage(JLGame.JLCommon.CMD_SDCARD_STATE, sdCardState);
        callback(msg);
        onReceive.Invoke(msg);
    }

    /// <summary>args[0] is success, or failed with the reason in args[1].</summary>
    JLGame.JLMessage CardAnswer(string command, string success)
    {
        if (sdCardState == JLGame.JLCommon.ARGS_SDCARD_ONLINE) return new JLGame.JLMessage(command, success);
        return new JLGame.JLMessage(command, JLGame.JLCommon.ARGS_FAILED, "SD card offline");
    }

    public void SDCardTakePhoto(Action<JLGame.JLMessage> callback)
    {
        Debug.Log("SD card photo");
        callback(CardAnswer("SDCARD_TAKE_PHOTO", JLGame.JLCommon.ARGS_TAKE_PHOTO_SUCCESS));
    }

    public void SDCardStartRecord(Action<JLGame.JLMessage> callback)
    {
        var msg = CardAnswer("SDCARD_START_RECORD", JLGame.JLCommon.ARGS_START_RECORD_SUCCESS);
        if (msg.args.Length == 1) sdCardRecordState = JLGame.JLCommon.ARGS_IN_RECORDING;
        Debug.Log("SD card record start");
        callback(msg);
    }

    public void SDCardStopRecord(Action<JLGame.JLMessage> callback)
    {
        var msg = CardAnswer("SDCARD_STOP_RECORD", JLGame.JLCommon.ARGS_STOP_RECORD_SUCCESS);
        if (msg.args.Length == 1) sdCardRecordState = "";
        Debug.Log("SD card record stop");
        callback(msg);
    }

    public void TakePhoto()
    {
        Debug.Log("Phone-side photo");
        onTakePhoto.Invoke();
    }

    public bool IsRecording { get { return recordStart >= 0; } }

    public void StartNoCardRecord() { recordStart = Time.time; Debug.Log("Phone-side recording started"); }

    public void StopNoCardRecord() { recordStart = -1; Debug.Log("Phone-side recording stopped"); }

    public float GetRecordingTime() { return IsRecording ? Time.time - recordStart : 0; }
}

/// <summary>The live video view; no frames arrive here, the stream's state is logged.</summary>
public class JLRTPlayControl : MonoBehaviour
{
    public Text fpsText;
    public string SizeMode = JLGame.JLCommon.ARGS_RT_STREAM_VGA;
    public bool IsSupportHD = true;
    public bool IsRTStreamOpened;
    public UnityEvent onRTStreamOpened = new UnityEvent();
    private bool _reverse, _vrMode;

    public bool reverse { get { return _reverse; } set { _reverse = value; Debug.Log("Video reversed: " + value); } }
    public bool VRMode { get { return _vrMode; } set { _vrMode = value; Debug.Log("Video VR mode: " + value); } }

    void Start() { StartRTPlay(); }

    public void StartRTPlay()
    {
        IsRTStreamOpened = true;
        Debug.Log("Video stream opened at " + SizeMode);
        onRTStreamOpened.Invoke();
    }

    public void StopRTPlay()
    {
        IsRTStreamOpened = false;
        Debug.Log("Video stream closed");
    }

    public void UpdateChanged()
    {
        if (!IsRTStreamOpened) return;
        StopRTPlay();
        StartRTPlay();
    }
}
