/*
 * Keeps a single loader across scene loads: the first instance survives with DontDestroyOnLoad,
 * and any later copy destroys its own object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LevelLoader : MonoBehaviour
{
    public static LevelLoader instance;
    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void loadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }

    IEnumerator loadAsync(string name)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(name);
        while (!operation.isDone)
        {
            // Async progress stops at 0.9 until the scene activates, so dividing by 0.9 maps it
            // onto 0–100%.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            Debug.Log((progress * 100f) + "%");
            yield return null;
        }
    }
}
