/*
 * Logs its child Text and destroys its object after the given seconds; ShowToast builds a bare
 * object with a Text and a Toast for a one-off message.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>A short message that goes away by itself.</summary>
public class Toast : MonoBehaviour
{
    public void Show(float seconds)
    {
        Debug.Log("Toast: " + GetComponentInChildren<Text>().text);
        Destroy(gameObject, seconds);
    }

    public static void ShowToast(string text, float seconds)
    {
        GameObject toast = new GameObject("Toast");
        toast.AddComponent<Text>().text = text;
        toast.AddComponent<Toast>().Show(seconds);
    }
}
