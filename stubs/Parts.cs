// A plain stand-in for the Unity engine's animator, sound, particles, input, scene loading and text, written
// from what the scripts call. Nothing is drawn or heard. Not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public enum KeyCode { None }

  public class Material : Object { }

  public class AudioClip : Object { }

  public class Animator : Behaviour
  {
    Dictionary<string, bool> parameters = new Dictionary<string, bool>();
    public void SetBool(string name, bool value) { parameters[name] = value; }
    public bool GetBool(string name) => parameters.GetValueOrDefault(name);
    public void SetTrigger(string name) { parameters[name] = true; }
  }

  public class AudioSource : Behaviour
  {
    public bool isPlaying;
    public float volume = 1;
    public AudioClip clip;
    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; }
    public void PlayOneShot(AudioClip oneShot) { clip = oneShot; isPlaying = true; }
  }

  public class ParticleSystem : Component
  {
    public int particleCount;
    public void Emit(int count) { particleCount += count; }
  }
}

namespace UnityEngine.InputSystem
{
  public class InputAction
  {
    // What one input gives: a float, a Vector2 or a button's float.
    public struct CallbackContext
    {
      object value;
      public CallbackContext(object value) { this.value = value; }
      public T ReadValue<T>() where T : struct => (T)value;
      public bool ReadValueAsButton() => (float)value >= 0.5f;
    }
  }
}

namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
    // The scenes by build index, each with what builds it.
    public static List<(string name, Action build)> scenes = new List<(string, Action)>();
    public static string sceneName;
    static string next;

    public static void LoadScene(string name) { next = name; }

    // At the end of the frame: all but the kept objects go, the scene is built, the kept ones hear of it.
    internal static void Load()
    {
      if (next == null) return;
      foreach (GameObject g in GameObject.all) g.destroyed = !g.transform.root.gameObject.kept;
      GameObject.all.RemoveAll(g => g.destroyed);
      int index = scenes.FindIndex(s => s.name == next);
      sceneName = next;
      next = null;
      scenes[index].build();
      Engine.Send("OnLevelWasLoaded", index);
    }
  }
}

namespace TMPro
{
  public class TextMeshPro : UnityEngine.Behaviour
  {
    public string text;
  }
}
