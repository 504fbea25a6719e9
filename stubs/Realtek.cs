// Stand-in for the Realtek camera SDK: the device (its clock) and the live video view.
using System;
using UnityEngine;
using UnityEngine.UI;

public class RealtekRemoteDevice : MonoBehaviour
{
    private static RealtekRemoteDevice instance;

    public static RealtekRemoteDevice GetInstance() { return instance; }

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

    /// <summary>Hands the phone's clock to the device, which answers with the time it took.</summary>
    public void SetTime(Action<string, string> callback)
    {
        callback(null, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
    }
}

public class RealtekRTPlayControl : MonoBehaviour
{
    public Text fpsText;
    public Text delayText;
}
