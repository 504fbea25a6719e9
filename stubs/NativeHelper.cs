// Stand-in for the phone's native layer (Wi-Fi, settings, system dialogs).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NativeHelper : MonoBehaviour
{
    /// <summary>The phone's current Wi-Fi network, one for the whole phone; the host sets it.</summary>
    public static string wifiSSID = "";

    public UnityEvent onNetWorkStateChanged = new UnityEvent();
    public UnityEvent<int> onClickIndex = new UnityEvent<int>();

    public string GetWifiSSID() { return wifiSSID; }

    public void OpenWifiSetting() { Debug.Log("Opening the phone's Wi-Fi settings"); }

    /// <summary>Shows a system dialog as a "Dialog" object with one button a label
    /// ("DialogButton0" for positive, "DialogButton1" for negative); a tap on one invokes
    /// onClickIndex with its index and closes the dialog.</summary>
    public void ShowDialog(string title, string message, string positive, string negative)
    {
        Debug.Log("Dialog: " + title + " " + message + " [" + positive + "] [" + negative + "]");
        var dialog = new GameObject("Dialog");
        dialog.AddComponent<Text>().text = message;
        string[] labels = { positive, negative };
        for (int i = 0; i < labels.Length; i++)
        {
            if (labels[i] == null) continue;
            int index = i;
            var button = new GameObject("DialogButton" + i);
            button.transform.SetParent(dialog.transform);
            button.AddComponent<Text>().text = labels[i];
            button.AddComponent<Button>().onClick.AddListener(() =>
            {
                Destroy(dialog);
                onClickIndex.Invoke(index);
            });
        }
    }

    /// <summary>The message the phone sends when its network changes.</summary>
    public void OnNetworkStatusChanged() { onNetWorkStateChanged.Invoke(); }
}
