// Stand-in for the PocketSphinx speech recogniser and the microphone: what it hears comes
// from the host (Hear), as a partial result and then the final one.
using UnityEngine;
using UnityEngine.Events;

public class PocketSphinx
{
    private static PocketSphinx instance;
    public static PocketSphinx Instance { get { return instance ?? (instance = new PocketSphinx()); } }

    public string model;
    public bool isRecognizing;
    public UnityEvent<string> onParticalResult = new UnityEvent<string>();
    public UnityEvent<string> onResult = new UnityEvent<string>();

    public void Setup(string model)
    {
        this.model = model;
        Debug.Log("PocketSphinx model: " + model);
    }

    public void StartListening() { isRecognizing = true; }

    public void Stop() { isRecognizing = false; }

    /// <summary>The microphone hears words: ignored unless listening.</summary>
    public void Hear(string words)
    {
        if (!isRecognizing) return;
        onParticalResult.Invoke(words);
        if (isRecognizing) onResult.Invoke(words);
    }
}
