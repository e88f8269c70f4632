// The start: builds the scenes, loads "Intro" and reads commands, one a line, from standard input
// until its end or Application.Quit. What Unity's player and the touch screen do, and no more.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

Scenes.Register();
SceneManager.LoadScene("Intro");
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float Number(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
    try
    {
        switch (a.FirstOrDefault())
        {
            case null: break;
            case "wait": Engine.Run(Number(1)); break;
            case "press": Engine.Press(Enum.Parse<KeyCode>(a[1])); break;
            case "click": Click(a[1]); break;
            case "left": Stick(Object.FindObjectOfType<Joystick>().Drag, Object.FindObjectOfType<Joystick>().Release, Number(1), Number(2)); break;
            case "right": Stick(Object.FindObjectOfType<RightJoystick>().Drag, Object.FindObjectOfType<RightJoystick>().Release, Number(1), Number(2)); break;
            case "spawn":
                GameObject prefab = Engine.Objects.FirstOrDefault(g => g.name == a[1] && !g.activeSelf);
                if (prefab) Object.Instantiate(prefab, new Vector3(Number(2), Number(3), 0), Quaternion.identity);
                else Console.WriteLine("no prefab " + a[1]);
                break;
            case "show": Show(); break;
            default: Console.WriteLine("commands: wait S, press KEY, click METHOD, left X Y, right X Y, spawn PREFAB X Y, show"); break;
        }
    }
    catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is NullReferenceException)
    {
        Console.WriteLine("cannot do that here: " + line);
    }
}

// A UI button: calls that public method on the active behaviour that has it.
static void Click(string method)
{
    MonoBehaviour target = Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>())
        .FirstOrDefault(m => m.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes) != null);
    if (target) target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null);
    else Console.WriteLine("no button " + method);
}

static void Stick(Action<Vector2> drag, Action release, float x, float y)
{
    if (x == 0 && y == 0) release();
    else drag(new Vector2(x, y));
}

static void Show()
{
    Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
    foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy))
    {
        Text text = g.GetComponent<Text>();
        Image image = g.GetComponent<Image>();
        if (text && text.enabled) Console.WriteLine($"  text {g.name}: {text.text}");
        else if (image) { if (image.enabled) Console.WriteLine($"  image {g.name} {image.sprite?.name} {Hex(image.color)}: fill {image.fillAmount:0.00}"); }
        else
        {
            SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
            Console.WriteLine($"  {g.name} {(Vector2)g.transform.position} {g.transform.eulerAngles.z:0}deg" + (sprite ? " " + Hex(sprite.color) : "")
                + (g.GetComponent<AudioSource>()?.isPlaying == true ? " (sound)" : ""));
        }
    }
}

static string Hex(Color c) => "#" + string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)(Math.Clamp(v, 0f, 1f) * 255)).ToString("X2")));
