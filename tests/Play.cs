using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scenes the way the game does and reads what a player sees.</summary>
static class Play
{
    static Play() => Scenes.Register();

    public static void Load(string scene, int ship = 0)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("shipId", ship);
        Engine.quit = false;
        Time.timeScale = 1;
        UnityEngine.Random.InitState(7);
        SceneManager.LoadScene(scene);
        Engine.Run(0.05f);
    }

    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    public static int Count(string name) => Engine.Objects.Count(g => g.name == name && g.activeInHierarchy);
    public static string Text(string name) => Find(name)?.GetComponent<Text>().text;
    public static Image Image(string name) => Find(name).GetComponent<Image>();

    public static GameObject Spawn(string prefab, float x, float y) =>
        Object.Instantiate(Engine.Objects.First(g => g.name == prefab && !g.activeSelf), new Vector3(x, y, 0), Quaternion.identity);

    public static Joystick Left => Object.FindObjectOfType<Joystick>();
    public static RightJoystick Right => Object.FindObjectOfType<RightJoystick>();
    public static GameObject Ship => playerController.instance.gameObject;
}
