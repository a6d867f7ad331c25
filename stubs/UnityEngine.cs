// Stand-in for Unity's engine: only the members this game's scripts call, done plainly,
// and Engine, the host's part: the scene's objects and one frame of the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
  public string name;
  internal bool destroyed;

  public static bool operator !(Object obj) => obj == null || obj.destroyed;

  public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
    var copy = Copy(original as GameObject ?? ((Component)(Object)original).gameObject);
    copy.name += "(Clone)";
    copy.transform.position = position;
    copy.transform.rotation = rotation;
    return (T)(original is GameObject ? copy : (Object)copy.transform);
  }

  static GameObject Copy(GameObject original) {
    var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
    foreach (var c in original.components.Skip(1)) {
      var component = (Component)c.MemberwiseClone();
      component.gameObject = copy;
      copy.components.Add(component);
    }
    original.transform.children.ForEach(c => Copy(c.gameObject).transform.parent = copy.transform);
    return copy;
  }

  /// <summary>
  /// Destruction happens at once here and takes only a GameObject, unlike Unity, which destroys at
  /// the end of the frame and also accepts components.
  /// </summary>
  public static void Destroy(Object obj) {
    var go = (GameObject)obj;
    GameObject.all.Remove(go);
    go.destroyed = true;
    go.components.ForEach(c => c.destroyed = true);
    go.transform.children.ForEach(c => Destroy(c.gameObject));
  }

  public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

  public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public class GameObject : Object {
  internal static List<GameObject> all = new();
  internal List<Component> components = new();
  public string tag;
  public bool activeSelf = true;
  public Transform transform;
  public GameObject gameObject => this;

  public GameObject(string name) {
    this.name = name;
    transform = AddComponent<Transform>();
    all.Add(this);
  }

  public void SetActive(bool value) => activeSelf = value;

  public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

  public T AddComponent<T>() where T : Component, new() {
    var c = new T { gameObject = this };
    components.Add(c);
    return c;
  }

  /// <summary>
  /// options is ignored and the message also reaches inactive objects; Unity logs an error for
  /// RequireReceiver when nothing receives, and skips inactive objects.
  /// </summary>
  public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
    components.OfType<MonoBehaviour>().ToList().ForEach(b => Engine.Call(b, methodName, value));

  public static GameObject Find(string name) => all.Find(g => g.activeSelf && g.name == name);

  public static GameObject FindGameObjectWithTag(string tag) => all.Find(g => g.activeSelf && g.tag == tag);
}

public class Component : Object {
  public GameObject gameObject;
  public Transform transform => gameObject.transform;
  public string tag => gameObject.tag;

  public T GetComponent<T>() => gameObject.GetComponent<T>();

  public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
    gameObject.SendMessage(methodName, value, options);
}

public class Transform : Component {
  Transform parentTransform;
  internal List<Transform> children = new();
  public Vector3 position;
  public Quaternion rotation = Quaternion.identity;
  public Vector3 up => rotation * new Vector3(0, 1, 0);

  public Transform parent {
    get => parentTransform;
    // The setter neither removes the child from its old parent nor accepts null, and a child's
    // position does not follow its parent; in Unity null unparents and children move with the
    // parent.
    set { parentTransform = value; value.children.Add(this); }
  }

  public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

  public Transform FindChild(string name) => children.Find(c => c.gameObject.name == name);
}

public class Behaviour : Component {
  public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
  internal bool started;

  public void StartCoroutine(IEnumerator routine) => Engine.Begin(this, null, routine);

  public void StartCoroutine(string methodName, object value = null) =>
    Engine.Begin(this, methodName, (IEnumerator)Engine.Call(this, methodName, value));

  public void StopCoroutine(string methodName) {
    foreach (var r in Engine.routines.Where(r => r.owner == this && r.name == methodName)) r.stopped = true;
  }

  public void StopAllCoroutines() => Engine.routines.ForEach(r => r.stopped |= r.owner == this);
}

public static class Engine {
  internal class Routine {
    public MonoBehaviour owner;
    public string name;
    public IEnumerator it;
    public bool stopped;
    public int frame;
    public float wake;
  }

  internal static List<Routine> routines = new();
  static int frame;
  static float time;

  public static void Clear() {
    GameObject.all.Clear();
    routines.Clear();
    Input.axes.Clear();
    Input.held.Clear();
    Input.last.Clear();
    Time.timeScale = 1;
  }

  public static GameObject Prefab(GameObject template) {
    GameObject.all.Remove(template);
    template.transform.children.ForEach(c => Prefab(c.gameObject));
    return template;
  }

  // Start once, then FixedUpdate and Update of the active behaviours, then the coroutines, on a fixed step of 0.02 s.
  public static void Frame() {
    frame++;
    // FixedUpdate runs once every frame even at timeScale 0, with deltaTime 0; Unity runs it on
    // its own fixed step and not at all while timeScale is 0.
    Time.deltaTime = 0.02f * Time.timeScale;
    time += Time.deltaTime;
    foreach (var b in Running().Where(b => !b.started)) {
      b.started = true;
      if (Call(b, "Start") is IEnumerator it) b.StartCoroutine(it);
    }
    foreach (var b in Running()) Call(b, "FixedUpdate");
    foreach (var b in Running()) Call(b, "Update");
    routines.RemoveAll(r => r.stopped || r.owner.destroyed);
    foreach (var r in routines.ToList())
      if (!r.stopped && !r.owner.destroyed && frame > r.frame && time >= r.wake - 0.001f) Step(r);
    Input.last = new(Input.held);
  }

  static IEnumerable<MonoBehaviour> Running() =>
    GameObject.all.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.gameObject.activeSelf && !b.destroyed);

  internal static MethodInfo Method(Component c, string name) =>
    c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

  // A script's exception is logged and the frame goes on, as in Unity.
  internal static object Call(Component c, string name, object value = null) {
    var m = Method(c, name);
    try {
      return m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
    } catch (TargetInvocationException e) {
      Debug.LogError(e.InnerException);
      return null;
    }
  }

  internal static void Begin(MonoBehaviour owner, string name, IEnumerator it) {
    var r = new Routine { owner = owner, name = name, it = it };
    routines.Add(r);
    Step(r);
  }

  static void Step(Routine r) {
    if (!r.it.MoveNext()) r.stopped = true;
    r.frame = frame;
    r.wake = r.it.Current is WaitForSeconds w ? time + w.seconds : time;
  }
}

public struct Vector3 {
  public float x, y, z;
  public static readonly Vector3 zero = new();

  public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

  public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
  public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

  public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
  public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
  public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

  public static float Magnitude(Vector3 v) => v.magnitude;

  // A critically damped spring that reaches target in about smoothTime seconds.
  public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
    float omega = 2 / MathF.Max(0.0001f, smoothTime), x = omega * Time.deltaTime;
    float decay = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
    Vector3 change = current - target, temp = (currentVelocity + change * omega) * Time.deltaTime;
    currentVelocity = (currentVelocity - temp * omega) * decay;
    // Nothing clamps the result at target, as Unity's SmoothDamp does, so it can pass the target.
    return target + (change + temp) * decay;
  }

  public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion {
  public float x, y, z, w;
  public static readonly Quaternion identity = new(0, 0, 0, 1);

  public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

  // Rotates about z, then x, then y, as Unity does.
  public static Quaternion Euler(Vector3 euler) {
    static Quaternion Axis(float degrees, float ax, float ay, float az) {
      float half = degrees * MathF.PI / 360, s = MathF.Sin(half);
      return new(ax * s, ay * s, az * s, MathF.Cos(half));
    }
    return Axis(euler.y, 0, 1, 0) * Axis(euler.x, 1, 0, 0) * Axis(euler.z, 0, 0, 1);
  }

  public static Quaternion operator *(Quaternion a, Quaternion b) => new(
    a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
    a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
    a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
    a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

  public static Vector3 operator *(Quaternion q, Vector3 v) {
    var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
    return new(r.x, r.y, r.z);
  }
}

public static class Mathf {
  public const float Rad2Deg = 180 / MathF.PI;

  public static float Atan2(float y, float x) => MathF.Atan2(y, x);
}

public static class Random {
  public static int Range(int min, int max) => System.Random.Shared.Next(min, max);

  public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
}

public static class Time {
  public static float deltaTime = 0.02f, timeScale = 1;
}

public static class Debug {
  public static void Log(object message) => Console.WriteLine(message);

  public static void LogError(object message) => Console.WriteLine("Error: " + message);

  /// <summary>
  /// Draws nothing, unlike Unity, which draws the line in the editor's scene view.
  /// </summary>
  public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
}

public struct Color {
  public static readonly Color red = new();
}

public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

public static class Application {
  public static RuntimePlatform platform;

  /// <summary>
  /// Prints the URL instead of opening it.
  /// </summary>
  public static void OpenURL(string url) => Console.WriteLine("Opening " + url);
}

public enum KeyCode { Escape }

// The host sets the axes and the names of the keys and buttons held in this frame.
public static class Input {
  public static Dictionary<string, float> axes = new();
  public static HashSet<string> held = new();
  internal static HashSet<string> last = new();

  /// <summary>
  /// Returns the set value at once, and 0 for an unknown axis; Unity smooths keyboard axes and
  /// throws for an axis that is not set up.
  /// </summary>
  public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

  public static bool GetKey(KeyCode key) => held.Contains(key.ToString());

  public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !last.Contains(buttonName);

  public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && last.Contains(buttonName);
}

public struct RaycastHit {
  public Transform transform;
  public Vector3 point;
}

public static class Physics {
  // Each tagged object is a sphere of radius 0.5; one that holds the ray's start is left out.
  public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
    hitInfo = new();
    direction = direction.normalized;
    // Tags are null unless set, unlike Unity's "Untagged", so objects without a tag are never hit.
    foreach (var g in GameObject.all.Where(g => g.activeSelf && g.tag != null)) {
      Vector3 toCenter = g.transform.position - origin;
      float along = toCenter.x * direction.x + toCenter.y * direction.y + toCenter.z * direction.z;
      float miss = toCenter.magnitude * toCenter.magnitude - along * along, distance = along - MathF.Sqrt(0.25f - miss);
      if (toCenter.magnitude > 0.5f && miss <= 0.25f && distance >= 0 && distance <= maxDistance) {
        maxDistance = distance;
        hitInfo = new() { transform = g.transform, point = origin + direction * distance };
      }
    }
    return hitInfo.transform != null;
  }
}

public class WaitForSeconds {
  public float seconds;

  public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class Texture : Object { }

// Reads a file at once: a path relative to the program's folder, or a file URL.
public class WWW {
  readonly string url;
  readonly byte[] bytes;
  public string error;
  public bool isDone = true;
  public float progress = 1;

  public WWW(string url) {
    this.url = url;
    try {
      // Reads the whole file in the constructor, so isDone is true at once; Unity's WWW downloads
      // in the background.
      bytes = File.ReadAllBytes(new Uri(new Uri(AppContext.BaseDirectory), url).LocalPath);
    } catch (Exception e) {
      error = e.Message;
    }
  }

  public string text => System.Text.Encoding.UTF8.GetString(bytes);
  public Texture texture => new() { name = url };
}

public class HeaderAttribute : Attribute {
  public HeaderAttribute(string header) { }
}

public class RangeAttribute : Attribute {
  public RangeAttribute(float min, float max) { }
}

public class Sprite : Object { }

public class SpriteRenderer : Component {
  public Sprite sprite;
}

public class Canvas : Behaviour {
  public int sortingOrder;
}

public class CanvasGroup : Component {
  public float alpha = 1;
}
