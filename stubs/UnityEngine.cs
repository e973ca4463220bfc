// Stand-in for the Unity engine: only the members that the scripts in src/ use, run as Unity runs them,
// and Host, the engine's own side (frames, scenes, messages) for the example and the tests. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using N = System.Numerics;

namespace UnityEngine;

public class Object {
    internal const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public string name;
    internal bool destroyed;

    static bool Dead(Object o) => o is null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) && Dead(b) || ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    // Copies the whole hierarchy; references inside it point at the copy's own parts.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
        var map = new Dictionary<Object, Object>();
        GameObject copy = Copy(original, null, map);
        copy.name = original.name + "(Clone)";
        foreach (var component in map.Values.OfType<Component>()) {
            foreach (var field in component.GetType().GetFields(members)) {
                if (field.GetValue(component) is Object value && map.TryGetValue(value, out Object own)) {
                    field.SetValue(component, own);
                }
            }
        }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        if (copy.activeSelf) {
            Host.Enable(copy);
        }
        return copy;
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map) {
        var go = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
        map[original] = go;
        map[original.transform] = go.transform;
        go.transform.SetParent(parent);
        go.transform.localPosition = original.transform.localPosition;
        go.transform.localRotation = original.transform.localRotation;
        foreach (var component in original.components.Skip(1)) {
            // MemberwiseClone shares each list and array with the original, and only fields
            // holding a copied object directly are remapped; Unity gives the copy its own
            // serialized lists and arrays and remaps references inside them too.
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = go;
            if (clone is MonoBehaviour behaviour) {
                behaviour.awoken = behaviour.started = false;
            }
            go.components.Add(clone);
            map[component] = clone;
        }
        foreach (var child in original.transform.children) {
            Copy(child.gameObject, go.transform, map);
        }
        return go;
    }

    /// <summary>
    /// Unity destroys at the end of the frame and calls OnDestroy; this stub calls only OnDisable,
    /// if active, and marks the object and its children destroyed at once.
    /// </summary>
    public static void Destroy(GameObject go) {
        if (go.activeInHierarchy) {
            Host.Disable(go);
        }
        go.transform.SetParent(null);
        Host.Forget(go);
    }

    public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
}

public class GameObject : Object {
    public string tag = "Untagged";
    public bool activeSelf = true;
    internal bool kept;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name) {
        this.name = name;
        components.Add(new Transform { gameObject = this });
        Host.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component, new() {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Inactive children are searched too in this stub, unlike Unity, whose GetComponentInChildren
    /// without arguments skips components on inactive objects.
    /// </summary>
    public T GetComponentInChildren<T>() where T : class =>
        GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

    public bool CompareTag(string tag) => this.tag == tag;

    public void SetActive(bool value) {
        if (value == activeSelf) {
            return;
        }
        if (!value && activeInHierarchy) {
            Host.Disable(this);
        }
        activeSelf = value;
        if (value && activeInHierarchy) {
            Host.Enable(this);
        }
    }
}

public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component {
    internal bool awoken, started;

    public void StartCoroutine(IEnumerator routine) => Host.Step(this, routine);

    internal void Call(string method, params object[] args) {
        try {
            GetType().GetMethod(method, members)?.Invoke(this, args);
        } catch (TargetInvocationException e) {
            ExceptionDispatchInfo.Throw(e.InnerException);
        }
    }
}

// A child keeps its place on its parent when the parent moves.
public class Transform : Component {
    internal Vector3 localPosition;
    internal Quaternion localRotation = Quaternion.identity;
    internal readonly List<Transform> children = new List<Transform>();
    Transform parentTransform;

    public Vector3 position {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Transform parent {
        get => parentTransform;
        set => SetParent(value);
    }

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform newParent) {
        Vector3 keptPosition = position;
        Quaternion keptRotation = rotation;
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
        position = keptPosition;
        rotation = keptRotation;
    }

    public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
}

public class Collider : Component {
}

public class Collision {
    public GameObject gameObject;
    public Vector3 relativeVelocity;
}

public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 numerics => new N.Vector3(x, y, z);
    public float magnitude => numerics.Length();
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.numerics + b.numerics);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.numerics - b.numerics);
}

public struct Quaternion {
    N.Quaternion value;

    Quaternion(N.Quaternion value) => this.value = value;

    public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
    public static Quaternion Inverse(Quaternion q) => new Quaternion(N.Quaternion.Inverse(q.value));
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.value, b.value, Math.Clamp(t, 0f, 1f)));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.value * b.value);
    public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(N.Vector3.Transform(v.numerics, q.value));

    // +z forward and +y up, as in Unity.
    public static Quaternion LookRotation(Vector3 forward) {
        // A zero or vertical forward gives NaN in this stub; Unity returns identity for a zero
        // vector and a valid rotation for a vertical one.
        N.Vector3 z = N.Vector3.Normalize(forward.numerics);
        N.Vector3 x = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, z));
        N.Vector3 y = N.Vector3.Cross(z, x);
        return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
    }
}

public struct Color {
    public float r, g, b, a;
    public static readonly Color red = new Color { r = 1f, a = 1f }, green = new Color { g = 1f, a = 1f };

    public static Color Lerp(Color from, Color to, float t) {
        t = Math.Clamp(t, 0f, 1f);
        return new Color { r = from.r + (to.r - from.r) * t, g = from.g + (to.g - from.g) * t, b = from.b + (to.b - from.b) * t, a = from.a + (to.a - from.a) * t };
    }
}

public static class Time {
    public static float timeScale = 1f, deltaTime;
}

public class WaitForSeconds {
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Application {
    public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TruckCargo")).FullName;
    public static string identifier = "com.truck.cargo";
}

public static class JsonUtility {
    /// <summary>
    /// System.Text.Json with IncludeFields also writes public properties and skips private fields
    /// marked for serialization, while Unity's JsonUtility writes only public and [SerializeField]
    /// fields.
    /// </summary>
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
    public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
}

public class AudioClip : Object {
}

// A device: it says on standard output what it plays.
public class AudioSource : Component {
    /// <summary>
    /// A plain field that nothing in the stub sets, unlike Unity's read-only isPlaying, which
    /// follows playback; PlayOneShot here only prints a line.
    /// </summary>
    public bool isPlaying;

    public void PlayOneShot(AudioClip clip) => Console.WriteLine("AudioSource plays " + clip.name);
}

public class HeaderAttribute : Attribute {
    public HeaderAttribute(string header) { }
}

public class HideInInspectorAttribute : Attribute {
}

// The engine's side, not a Unity API: scenes in build order and what builds them, frames, and messages such as taps and contacts.
public static class Host {
    public const float frame = 0.02f;
    public static string[] scenes = { };
    public static Action<string> buildScene;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
    static double time;
    internal static string activeScene, pendingScene;

    // A fresh world: every object destroyed, then the scene loaded.
    public static void Begin(string scene) {
        objects.ForEach(go => go.kept = false);
        routines.Clear();
        time = 0;
        Time.timeScale = 1f;
        Load(scene);
    }

    static void Load(string scene) {
        objects.Where(go => go.transform.parent == null && !go.kept).ToList().ForEach(Object.Destroy);
        activeScene = scene;
        pendingScene = null;
        int before = objects.Count;
        buildScene(scene);
        objects.Skip(before).Where(go => go.transform.parent == null && go.activeSelf).ToList().ForEach(Enable);
    }

    // Frames for that many seconds; game time runs at Time.timeScale.
    public static void Run(float seconds) {
        for (float t = 0; t < seconds; t += frame) {
            if (pendingScene != null) {
                Load(pendingScene);
            }
            Time.deltaTime = frame * Time.timeScale;
            time += Time.deltaTime;
            List<MonoBehaviour> live = Behaviours().ToList();
            foreach (var behaviour in live.Where(b => !b.started)) {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var due in routines.Where(r => r.at <= time).ToList()) {
                routines.Remove(due);
                // Unity also stops coroutines when their object is deactivated; here they stop
                // only once the owner is destroyed.
                if (!due.owner.destroyed) {
                    Step(due.owner, due.routine);
                }
            }
            // Update is never called, unlike Unity, which calls each active script's Update before
            // LateUpdate every frame.
            live.Where(b => !b.destroyed).ToList().ForEach(b => b.Call("LateUpdate"));
        }
    }

    // Calls the method on the first live script that has it, on the target object or anywhere in the scene.
    public static bool Send(string method, GameObject target = null, params object[] args) {
        MonoBehaviour receiver = Behaviours().FirstOrDefault(b => (target == null || b.gameObject == target) && b.GetType().GetMethod(method, Object.members) != null);
        receiver?.Call(method, args);
        return receiver != null;
    }

    public static List<GameObject> Find(string name) => objects.Where(go => go.name == name).ToList();

    static IEnumerable<MonoBehaviour> Behaviours() => objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>());

    internal static void Step(MonoBehaviour owner, IEnumerator routine) {
        if (routine.MoveNext()) {
            routines.Add((owner, routine, time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
        }
    }

    internal static void Enable(GameObject go) {
        foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList()) {
            if (!behaviour.awoken) {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
            if (!behaviour.destroyed) {
                behaviour.Call("OnEnable");
            }
        }
        go.transform.children.Where(child => child.gameObject.activeSelf).ToList().ForEach(child => Enable(child.gameObject));
    }

    internal static void Disable(GameObject go) {
        go.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList().ForEach(b => b.Call("OnDisable"));
        go.transform.children.Where(child => child.gameObject.activeSelf).ToList().ForEach(child => Disable(child.gameObject));
    }

    internal static void Forget(GameObject go) {
        go.destroyed = true;
        go.components.ForEach(component => component.destroyed = true);
        objects.Remove(go);
        go.transform.children.ForEach(child => Forget(child.gameObject));
    }
}
