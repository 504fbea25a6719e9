/*
 * Shows recordingTime as mm:ss in a child Text when recording starts and every frame while it
 * lasts. Other code must advance recordingTime, since nothing here changes it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The recording mark: while recording, its Text shows recordingTime as mm:ss.</summary>
public class RecordGroup : MonoBehaviour
{
    public float recordingTime;
    public bool isCardRecord;

    private bool recording;

    public void StartRecord()
    {
        recording = true;
        ShowTime();
    }

    public void StopRecord()
    {
        recording = false;
    }

    void Update()
    {
        if (recording)
        {
            ShowTime();
        }
    }

    private void ShowTime()
    {
        // Fractions are dropped, so 125.7 shows as 02:05.
        int seconds = (int)recordingTime;
        GetComponentInChildren<Text>().text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }
}
