// A plain stand-in for the Unity engine, written from what src/ calls: no renderer, no real physics engine.
// The scripts' Vector3s all lie in the game's plane.
global using Vector3 = UnityEngine.Vector2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;

    /// <summary>
    /// Destruction takes effect at once here; Unity defers it to the end of the current frame.
    /// </summary>
    public static void Destroy(Object target)
    {
        target.destroyed = true;
        (target as Component)?.gameObject.components.Remove((Component)target);
        GameObject.all.Remove(target as GameObject);
    }

    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

    public static T[] FindObjectsOfType<T>() => GameObject.all.Where(o => o.active).SelectMany(o => o.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal static readonly List<GameObject> all = new();
    internal readonly List<Component> components = new();
    internal bool active = true, kept;
    /// <summary>
    /// Any string is accepted as a tag here; Unity throws on assigning a tag that is not defined.
    /// </summary>
    public string name, tag;
    public int layer;
    public readonly Transform transform = new();

    public GameObject(string name)
    {
        this.name = name;
        transform.gameObject = this;
        all.Add(this);
    }

    public static GameObject Find(string name) => all.Find(o => o.active && o.name == name);

    public void SetActive(bool value) => active = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new() { gameObject = this };
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position;
}

public class Behaviour : Component
{
    public bool enabled = true;
    internal bool live => enabled && !destroyed && gameObject.active && !gameObject.destroyed;
}

public class MonoBehaviour : Behaviour
{
    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

    public void CancelInvoke() => Engine.invokes.RemoveAll(call => call.behaviour == this);

    internal void Send(string message, params object[] args) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public static class Engine
{
    internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new();
    static readonly HashSet<(MonoBehaviour, string)> done = new();
    static List<(Collider2D, Collider2D)> touching = new();

    public static void Step()
    {
        Input.Next();
        SceneManager.Load();
        // Awake arrives on the next Step here, not inside AddComponent as in Unity.
        Send("Awake", true);
        Send("Start", true);
        Send("FixedUpdate");
        Physics();
        Send("Update");
        var due = invokes.Where(call => call.time <= Time.time).ToArray();
        invokes.RemoveAll(due.Contains);
        foreach (var (behaviour, method, _) in due.Where(call => call.behaviour.live))
        {
            behaviour.Send(method);
        }
        Time.time += Time.deltaTime;
    }

    static void Send(string message, bool once = false)
    {
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.live && (!once || done.Add((b, message)))))
        {
            behaviour.Send(message);
        }
    }

    internal static List<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();

    static void Physics()
    {
        List<Collider2D> colliders = Colliders();
        foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
        {
            Collider2D own = body.GetComponent<Collider2D>();
            float bottom = own.top - own.size.y;
            body.velocity.y -= 9.81f * Time.deltaTime;
            body.position += body.velocity * Time.deltaTime;
            // Comes to rest on a solid collider without a body.
            foreach (Collider2D ground in colliders.Where(c => own.enabled && !own.isTrigger && !c.isTrigger && c.GetComponent<Rigidbody2D>() == null && bottom >= c.top - 0.01f && own.Touches(c, 0)))
            {
                body.position += new Vector2(0, ground.top - own.top + own.size.y);
                body.velocity.y = 0;
            }
        }
        List<(Collider2D, Collider2D)> now = (from a in colliders
            from b in colliders.Skip(colliders.IndexOf(a) + 1)
            where (a.GetComponent<Rigidbody2D>() ?? b.GetComponent<Rigidbody2D>()) != null && a.Touches(b, 0.01f)
            select (a, b)).ToList();
        foreach (var (a, b) in now.Except(touching).SelectMany(pair => new[] { pair, (pair.Item2, pair.Item1) }))
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach (MonoBehaviour behaviour in a.gameObject.components.OfType<MonoBehaviour>().Where(script => script.live).ToArray())
            {
                behaviour.Send(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D(b.gameObject));
            }
        }
        touching = now;
    }
}

public class Collider2D : Behaviour
{
    public bool isTrigger;
    public Vector2 size = new(1, 1);
    internal float top => transform.position.y + size.y / 2;

    internal bool Touches(Collider2D other, float slack) =>
        Mathf.Abs(transform.position.x - other.transform.position.x) < (size.x + other.size.x) / 2 + slack &&
        Mathf.Abs(transform.position.y - other.transform.position.y) < (size.y + other.size.y) / 2 + slack;
}

public class BoxCollider2D : Collider2D
{
}

/// <summary>
/// Capsules use the same axis-aligned box test as boxes here, unlike Unity's rounded capsule shape.
/// </summary>
public class CapsuleCollider2D : Collider2D
{
}

public record Collision2D(GameObject gameObject)
{
    public Transform transform => gameObject.transform;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;

    public Vector2 position
    {
        get => transform.position;
        set => transform.position = value;
    }

    public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
}

public enum ForceMode2D
{
    Impulse
}

public record struct RaycastHit2D(Collider2D collider, float distance);

public static class Physics2D
{
    // Casts straight down, as src/ does.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
        (from c in Engine.Colliders()
         let below = origin.y - c.top
         where (layerMask >> c.gameObject.layer & 1) == 1 && Mathf.Abs(c.transform.position.x - origin.x) <= c.size.x / 2 && below >= 0 && below <= distance
         orderby below
         select new RaycastHit2D(c, below)).FirstOrDefault();
}

public static class LayerMask
{
    public static readonly Dictionary<string, int> layers = new();

    public static int GetMask(params string[] names) => names.Sum(name => 1 << layers[name]);
}

public enum KeyCode
{
    R
}

public static class Input
{
    public static readonly HashSet<string> held = new();
    static string[] last = { }, pressed = { };

    internal static void Next() => (pressed, last) = (held.Except(last).ToArray(), held.ToArray());

    /// <summary>
    /// The axis name is ignored here; Unity reads the named axis.
    /// </summary>
    public static float GetAxisRaw(string axis) => (held.Contains("right") ? 1 : 0) - (held.Contains("left") ? 1 : 0);

    /// <summary>
    /// The button name is ignored and left or right counts; Unity reads the named button.
    /// </summary>
    public static bool GetButton(string button) => held.Contains("left") || held.Contains("right");

    public static bool GetButtonDown(string button) => pressed.Contains(button.ToLower());

    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString().ToLower());
}

public static class Time
{
    public static float deltaTime = 0.02f, time;
}

public static class Random
{
    static readonly System.Random random = new();

    public static int Range(int min, int max) => random.Next(min, max);

    public static float Range(float min, float max) => min + random.NextSingle() * (max - min);
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);

    public static float Round(float f) => MathF.Round(f);
}

public record struct Vector2(float x, float y)
{
    public static readonly Vector2 right = new(1, 0), up = new(0, 1), down = new(0, -1);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
}

public record struct Color(float r, float g, float b, float a = 1);

public static class Debug
{
    /// <summary>
    /// Draws nothing, unlike Unity, which draws the ray in the Scene view.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
}

public class SpriteRenderer : Component
{
    public Color color = new(1, 1, 1);
    public bool flipX, flipY;
}

public class Animator : Component
{
    public readonly Dictionary<string, object> parameters = new();

    public void SetBool(string name, bool value) => parameters[name] = value;

    public void SetInteger(string name, int value) => parameters[name] = value;
}

public class AudioSource : Component
{
    public bool isPlaying;

    public void Play()
    {
        // isPlaying never returns to false here; in Unity it turns false when the clip ends.
        isPlaying = true;
        Console.WriteLine("sound: " + gameObject.name);
    }
}

public static class Application
{
    public static bool isPlaying = true;

    public static void Quit() => isPlaying = false;
}
