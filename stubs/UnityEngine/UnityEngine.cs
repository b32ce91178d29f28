// A stand-in for the Unity engine, which is not on these machines: the members the game's scripts call,
// plus what a host needs to lay out a scene and run it (Engine.Step, SceneManager.sceneLayouts, Input's fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public struct Vector2(float x, float y)
{
    public float x = x, y = y;

    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;

    public static Vector3 up => new(0, 1, 0);
    public static Vector3 left => new(-1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 back => new(0, 0, -1);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

    public static float Distance(Vector3 a, Vector3 b)
    {
        Vector3 d = a - b;
        return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }
}

public struct Quaternion(float x, float y, float z, float w)
{
    public float x = x, y = y, z = z, w = w;

    public static Quaternion identity => new(0, 0, 0, 1);

    // Unity's order: about z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);

    static Quaternion Axis(float degrees, float x, float y, float z)
    {
        double half = degrees * Math.PI / 360;
        float s = (float)Math.Sin(half);
        return new(x * s, y * s, z * s, (float)Math.Cos(half));
    }

    // With up = Vector3.up: a turn about y to face forward, then a tilt about x.
    public static Quaternion LookRotation(Vector3 forward)
    {
        double level = Math.Sqrt(forward.x * forward.x + forward.z * forward.z);
        if (level == 0 && forward.y == 0)
        {
            return identity;
        }
        return Euler((float)(-Math.Atan2(forward.y, level) * 180 / Math.PI), (float)(Math.Atan2(forward.x, forward.z) * 180 / Math.PI), 0);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
        return new(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
    }
}

public struct Rect(float x, float y, float width, float height)
{
    public float x = x, y = y, width = width, height = height;
}

public static class Time
{
    public static float timeScale = 1;
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static int frameCount { get; internal set; }
}

public static class Random
{
    static readonly System.Random random = new();

    public static float Range(float min, float max) => min + (max - min) * random.Next(0x1000001) / 0x1000000;
    public static int Range(int min, int max) => random.Next(min, max);
}

public enum KeyCode
{
    Escape
}

public enum TouchPhase
{
    Began, Moved, Stationary
}

public struct Touch
{
    public Vector2 position;
    public TouchPhase phase;
}

// The host sets the touches and the released keys of each frame.
public static class Input
{
    public static Touch[] touches = new Touch[0];
    public static KeyCode[] keysUp = new KeyCode[0];

    public static int touchCount => touches.Length;
    public static Touch GetTouch(int index) => touches[index];
    public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
}

public class Object
{
    public virtual string name { get; set; }

    public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
    public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public readonly Transform transform;
    internal readonly List<Component> components = new();
    internal bool destroyed, kept;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only sets the flag. Unlike Unity, no OnEnable or OnDisable message is sent.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        // Unity calls Awake when a component is added, but this stub never calls Awake. It calls
        // only Start, on the first frame the behaviour is live.
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    /// <summary>
    /// Compares the whole name, whereas Unity also accepts a path with "/" here.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name => gameObject.name;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();
}

public class Transform : Component
{
    Vector3 place;
    Transform parentTransform;
    readonly List<Transform> children = new();
    public Quaternion rotation = Quaternion.identity;

    public Vector3 position
    {
        // Only positions pass to children. Unlike Unity, a parent's rotation does not turn or move
        // them.
        get => place;
        set
        {
            foreach (Transform child in children)
            {
                child.position += value - place;
            }
            place = value;
        }
    }

    public Transform parent
    {
        get => parentTransform;
        set => (parentTransform = value).children.Add(this);
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public void Translate(Vector3 translation) => position += rotation * translation;
    public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        Routine run = new Routine { owner = this, coroutine = routine };
        Engine.routines.Add(run);
        run.Run();
    }

    public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.coroutine == routine);

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        Engine.routines.Add(new Routine { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
    }

    public void CancelInvoke(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.method == methodName);
    /// <summary>
    /// Writes to the console, where Unity logs through Debug.Log.
    /// </summary>
    public static void print(object message) => Console.WriteLine(message);

    internal void Call(string method, params object[] args)
    {
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }
}

public class WaitForSeconds(float seconds)
{
    internal readonly float seconds = seconds;
}

// A real HTTP GET through .NET's client, with the default proxy settings.
public class WWW
{
    public string error;
    internal volatile bool isDone;

    /// <summary>
    /// The request starts at once and its body is dropped. Unlike Unity's WWW, there is no text or
    /// bytes, only error and completion.
    /// </summary>
    public WWW(string url) => Get(url);

    async void Get(string url)
    {
        try
        {
            using HttpClient client = new();
            using HttpResponseMessage response = await client.GetAsync(url);
            response.EnsureSuccessStatusCode();
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        isDone = true;
    }
}

// A coroutine, or a method invoked by name every rate seconds of scaled time.
class Routine
{
    internal MonoBehaviour owner;
    internal IEnumerator coroutine;
    internal string method;
    internal float due, rate;
    int frame;

    internal bool Ready()
    {
        if (method != null || coroutine.Current is WaitForSeconds)
        {
            return Time.time >= due;
        }
        WWW www = coroutine.Current as WWW;
        return frame < Time.frameCount && (www == null || www.isDone);
    }

    internal void Run()
    {
        if (method != null)
        {
            owner.Call(method);
            due += rate;
        }
        else if (coroutine.MoveNext())
        {
            frame = Time.frameCount;
            due = Time.time + ((coroutine.Current as WaitForSeconds)?.seconds ?? 0);
        }
        else
        {
            Engine.routines.Remove(this);
        }
    }
}

public class AudioSource : Behaviour
{
    /// <summary>
    /// Play only sets this flag, and no clip ends it, so it stays true until Stop. In Unity it
    /// turns false when the clip finishes.
    /// </summary>
    public bool isPlaying;
    float started;

    public float time => Time.time - started;
    public void Play()
    {
        isPlaying = true;
        started = Time.time;
    }

    public void Stop() => isPlaying = false;
}

public class GUITexture : Behaviour
{
    public Rect pixelInset;

    public bool HitTest(Vector3 screenPosition) => screenPosition.x >= pixelInset.x && screenPosition.x < pixelInset.x + pixelInset.width
        && screenPosition.y >= pixelInset.y && screenPosition.y < pixelInset.y + pixelInset.height;
}

public class Collider : Component
{
    public bool enabled = true, isTrigger;
}

public class BoxCollider : Collider
{
    public Vector3 center, size;

    // The axis-aligned box around the turned box.
    internal void Bounds(out Vector3 min, out Vector3 max)
    {
        Quaternion r = transform.rotation;
        Vector3 a = r * new Vector3(size.x / 2, 0, 0), b = r * new Vector3(0, size.y / 2, 0), c = r * new Vector3(0, 0, size.z / 2);
        Vector3 half = new(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
        Vector3 middle = transform.position + r * center;
        min = middle - half;
        max = middle + half;
    }

    internal bool Overlaps(BoxCollider other)
    {
        Bounds(out Vector3 min, out Vector3 max);
        other.Bounds(out Vector3 otherMin, out Vector3 otherMax);
        return min.x < otherMax.x && otherMin.x < max.x && min.y < otherMax.y && otherMin.y < max.y && min.z < otherMax.z && otherMin.z < max.z;
    }
}

public class Rigidbody : Component
{
    public bool isKinematic;
    public Vector3 velocity;
}

public class Collision
{
    public GameObject gameObject;
}

// The frame loop: the host calls Step once a frame.
public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<GameObject> doomed = new();
    internal static readonly List<Routine> routines = new();
    static HashSet<(BoxCollider, BoxCollider)> touching = new();

    // One frame of 1/60 s; ui, if given, runs after the Updates, as a click on a button would.
    public static void Step(Action ui = null)
    {
        SceneManager.Apply();
        // Physics runs once per frame, before Update. Unlike Unity, FixedUpdate and LateUpdate are
        // never called.
        Time.frameCount++;
        Time.deltaTime = Time.timeScale / 60;
        Time.time += Time.deltaTime;
        Physics();
        List<MonoBehaviour> live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
        {
            behaviour.started = true;
            behaviour.Call("Start");
        }
        foreach (MonoBehaviour behaviour in live.Where(b => b.enabled && b.gameObject.activeInHierarchy))
        {
            behaviour.Call("Update");
        }
        ui?.Invoke();
        foreach (Routine routine in routines.ToArray())
        {
            if (routines.Contains(routine) && routine.owner.gameObject.activeInHierarchy && routine.Ready())
            {
                routine.Run();
            }
        }
        doomed.ForEach(Kill);
        doomed.Clear();
        SceneManager.Apply();
    }

    internal static void Kill(GameObject gone)
    {
        gone.destroyed = true;
        objects.Remove(gone);
        routines.RemoveAll(r => r.owner.gameObject == gone);
        for (int i = 0; i < gone.transform.childCount; i++)
        {
            Kill(gone.transform.GetChild(i).gameObject);
        }
    }

    static void Physics()
    {
        List<BoxCollider> colliders = new();
        foreach (GameObject o in objects.Where(o => o.activeInHierarchy))
        {
            Rigidbody body = o.GetComponent<Rigidbody>();
            if (body != null && !body.isKinematic)
            {
                body.velocity.y -= 9.81f * Time.deltaTime;
                o.transform.position += body.velocity * Time.deltaTime;
            }
            colliders.AddRange(o.components.OfType<BoxCollider>().Where(c => c.enabled));
        }
        HashSet<(BoxCollider, BoxCollider)> now = new();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                if (colliders[i].Overlaps(colliders[j]))
                {
                    now.Add((colliders[i], colliders[j]));
                }
            }
        }
        foreach ((BoxCollider a, BoxCollider b) in now.Where(pair => !touching.Contains(pair)))
        {
            // Unlike Unity, messages go to any overlapping pair, with or without a Rigidbody.
            // There is no OnTriggerStay, OnCollisionStay or OnCollisionExit.
            Send(a, b, a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
        }
        foreach ((BoxCollider a, BoxCollider b) in touching.Where(pair => !now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)))
        {
            Send(a, b, "OnTriggerExit");
        }
        touching = now;
    }

    // To both colliders' behaviours, by name: the other collider, or for a collision, a Collision.
    static void Send(Collider a, Collider b, string message)
    {
        foreach ((Collider to, Collider other) in new[] { (a, b), (b, a) })
        {
            if (to.gameObject.activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in to.GetComponents<MonoBehaviour>())
                {
                    behaviour.Call(message, message == "OnCollisionEnter" ? new Collision { gameObject = other.gameObject } : other);
                }
            }
        }
    }
}
