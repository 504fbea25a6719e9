/*
 * Wraps SceneManager loads so that each one first pushes the active scene's name onto a stack;
 * Back pops the newest name and loads it, and does nothing when the stack is empty.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>Loads scenes and remembers the ones left, so Back can return to them.</summary>
public class LoadManager
{
    private static LoadManager instance;
    public static LoadManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LoadManager();
            }
            return instance;
        }
    }

    private readonly Stack<string> history = new Stack<string>();

    public void LoadSceneSync(string name)
    {
        history.Push(SceneManager.GetActiveScene().name);
        SceneManager.LoadScene(name);
    }

    public void LoadScene(string name)
    {
        history.Push(SceneManager.GetActiveScene().name);
        SceneManager.LoadSceneAsync(name);
    }

    public void Back()
    {
        if (history.Count == 0)
        {
            return;
        }
        // Back's own load pushes nothing, so after A to B to C, two Backs return to B and then to
        // A.
        SceneManager.LoadScene(history.Pop());
    }
}
