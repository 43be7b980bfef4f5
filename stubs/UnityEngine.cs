// A plain stand-in for the Unity engine: objects, components, the frame loop and coroutines, written from
// what the scripts call. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
  public class Object
  {
    internal bool destroyed;
    public static implicit operator bool(Object o) => (object)o != null && !(o is Component c ? c.gameObject : o).destroyed;

    public static void DontDestroyOnLoad(Object target)
    {
      (target is Component c ? c.transform : ((GameObject)target).transform).root.gameObject.kept = true;
    }
  }

  public class GameObject : Object
  {
    internal static List<GameObject> all = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    internal bool kept;
    public string name;
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf = true;
    public Transform transform;

    public GameObject(string name)
    {
      this.name = name;
      transform = AddComponent<Transform>();
      all.Add(this);
    }

    public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) { activeSelf = value; }
    public T AddComponent<T>() where T : Component, new()
    {
      T c = new T { gameObject = this };
      components.Add(c);
      return c;
    }
    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    /// <summary>
    /// An unused tag gives an empty array here; Unity throws for a tag that is not defined.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

    // Calls the method of that name, private or public, on every script of this object.
    public void SendMessage(string methodName, object value = null)
    {
      // When no script has the method nothing happens, whereas Unity's SendMessage by default logs
      // an error.
      foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
    }
  }

  public class Component : Object
  {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
  }

  public class Behaviour : Component
  {
    public bool enabled = true;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool started;

    internal void Call(string methodName, object value)
    {
      MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (m != null) m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
    }

    public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }
  }

  public class Transform : Component
  {
    Transform parentTransform;
    Vector3 worldPosition;
    List<Transform> children = new List<Transform>();
    /// <summary>
    /// A plain field: setting it turns neither the children nor their positions, unlike Unity,
    /// where children turn with their parent.
    /// </summary>
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent
    {
      get => parentTransform;
      set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
    }
    // Children move with their parent.
    public Vector3 position
    {
      get => worldPosition;
      set
      {
        Vector3 move = value - worldPosition;
        worldPosition = value;
        foreach (Transform c in children) c.position += move;
      }
    }
    public Transform root => parent == null ? this : parent.root;
    public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 up => rotation * Vector3.up;
    /// <summary>
    /// Only direct children by exact name; Unity's Find also takes a path through several levels.
    /// </summary>
    public Transform Find(string n) => children.Find(c => c.gameObject.name == n);
    public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
      Quaternion turn = Quaternion.AngleAxis(angle, axis);
      position = point + turn * (position - point);
      rotation = turn * rotation;
    }
  }

  public static class Time
  {
    public static float fixedDeltaTime = 0.02f;
    /// <summary>
    /// Always the fixed step, since each frame here is one fixed step; in Unity deltaTime varies
    /// from frame to frame.
    /// </summary>
    public static float deltaTime => fixedDeltaTime;
    public static float time;
  }

  public class WaitForSeconds
  {
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  // Does the engine's part: runs the frames.
  public static class Engine
  {
    static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

    // Starts the world anew: no objects, no scenes, time 0.
    public static void Reset()
    {
      foreach (GameObject g in GameObject.all) g.destroyed = true;
      GameObject.all.Clear();
      routines.Clear();
      Physics.touching.Clear();
      SceneManager.scenes.Clear();
      Time.time = 0;
    }

    // Runs frames of Time.fixedDeltaTime for that many seconds.
    public static void Run(float seconds)
    {
      for (int i = (int)MathF.Round(seconds / Time.fixedDeltaTime); i > 0; i--)
      {
        Time.time += Time.deltaTime;
        for (List<MonoBehaviour> s; (s = Live().Where(b => !b.started).ToList()).Count > 0;)
          foreach (MonoBehaviour b in s.Where(b => b.isActiveAndEnabled && !b.started))
          {
            b.started = true;
            b.Call("Start", null);
          }
        Send("FixedUpdate");
        Physics.Step();
        Send("Update");
        foreach (var r in routines.ToList())
          if (Time.time + 1e-4f >= r.at)
          {
            routines.Remove(r);
            if (r.owner.gameObject.activeInHierarchy) Resume(r.owner, r.routine);
          }
        Send("LateUpdate");
        SceneManager.Load();
      }
    }

    internal static List<MonoBehaviour> Live() =>
      GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

    internal static void Send(string message, object value = null)
    {
      foreach (MonoBehaviour b in Live()) if (b.started && b.isActiveAndEnabled) b.Call(message, value);
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
      if (routine.MoveNext()) routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    }
  }
}
