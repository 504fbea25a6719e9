using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Intro scene: plays the video named in the Inspector, then always moves on to DHUFOMainScene.
/// </summary>
public class DHLanuch : MonoBehaviour
{
    // Define the video name using a parameter
    public string videoName;

    /// <summary>
    /// An empty or wrong videoName still leads to the main scene.
    /// </summary>
    private void Start()
    {
        // Get the video name from the parameter and play the video when the scene starts
        PlayVideo(videoName);
    }

    private void Update()
    {
    }

    private void PlayVideo(string videoPath)
    {
        // Use the Handheld.PlayFullScreenMovie function for playback
        StartCoroutine(PlayVideoCoroutine(videoPath));
    }

    /// <summary>
    /// PlayFullScreenMovie blocks until playback ends or is cancelled by a touch, so the scene load
    /// after it runs once the video is gone.
    /// </summary>
    private IEnumerator PlayVideoCoroutine(string videoPath)
    {
        // Play the specified video
        Handheld.PlayFullScreenMovie(videoPath, Color.black, FullScreenMovieControlMode.CancelOnInput);

        // Wait for the end of the frame
        yield return new WaitForEndOfFrame();

        // Output "Video playback completed." to the console
        Debug.Log("Video playback completed.");

        // After the video playback is complete, load the next scene
        Application.LoadLevel("DHUFOMainScene");
    }
}
