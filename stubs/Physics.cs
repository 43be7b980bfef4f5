// A plain stand-in for the Unity engine's physics: rigidbodies, box colliders, triggers and the box cast,
// written from what the scripts call. Boxes stay aligned to the axes. Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public enum ForceMode { Force, Impulse }

  public struct LayerMask
  {
    public int value;
    public static implicit operator int(LayerMask m) => m.value;
    public static implicit operator LayerMask(int v) => new LayerMask { value = v };
  }

  public class Rigidbody : Component
  {
    public Vector3 velocity;
    public float drag;
    internal Vector3 force;

    public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
    {
      if (mode == ForceMode.Impulse) velocity += f;
      else force += f;
    }
  }

  public class Collider : Component
  {
    public bool isTrigger;
    // A box of the object's scale.
    internal Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    // The rigidbody on this object or on a parent.
    internal Rigidbody attachedRigidbody
    {
      get
      {
        for (Transform t = transform; t != null; t = t.parent)
          if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
        return null;
      }
    }
  }

  public class BoxCollider : Collider { }

  public struct RaycastHit
  {
    public Collider collider;
    public float distance;
    public Rigidbody rigidbody => collider.attachedRigidbody;
  }

  public static class Physics
  {
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    static List<Collider> Colliders() =>
      GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToList();

    // One physics step: forces, drag and velocity move the rigidbodies, solid boxes push them out, then the
    // triggers hear who entered, stays and left.
    internal static void Step()
    {
      float dt = Time.fixedDeltaTime;
      List<Collider> colliders = Colliders();
      List<Collider> solid = colliders.Where(c => !c.isTrigger).ToList();
      foreach (Rigidbody rb in GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).Where(rb => rb != null))
      {
        Vector3 v = rb.velocity + (gravity + rb.force) * dt;
        rb.velocity = v * MathF.Max(0, 1 - rb.drag * dt);
        rb.force = Vector3.zero;
        rb.transform.position += rb.velocity * dt;
        foreach (Collider own in solid.Where(c => c.attachedRigidbody == rb))
          foreach (Collider other in solid.Where(c => c.attachedRigidbody != rb))
            PushOut(rb, own.bounds, other.bounds);
      }

      var now = new HashSet<(Collider, Collider)>();
      List<Collider> triggers = colliders.Where(c => c.isTrigger).ToList();
      // A trigger meets the solid colliders and the triggers after it, so two triggers make one pair.
      foreach (Collider t in triggers)
        foreach (Collider c in solid.Concat(triggers.Skip(triggers.IndexOf(t) + 1)))
        {
          Rigidbody a = t.attachedRigidbody, b = c.attachedRigidbody;
          if ((a != null || b != null) && a != b && t.bounds.Intersects(c.bounds)) now.Add((t, c));
        }
      foreach (var p in now) Tell(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
      foreach (var p in touching.Except(now).ToList()) Tell(p, "OnTriggerExit");
      touching = now;
    }

    static void Tell((Collider trigger, Collider other) p, string message)
    {
      p.trigger.gameObject.SendMessage(message, p.other);
      p.other.gameObject.SendMessage(message, p.trigger);
    }

    // Moves the body out along the axis of least overlap; its speed into the other box is lost.
    static void PushOut(Rigidbody rb, Bounds a, Bounds b)
    {
      if (!a.Intersects(b)) return;
      int axis = 0;
      Vector3 depth = Vector3.zero;
      for (int i = 0; i < 3; i++)
      {
        depth[i] = MathF.Min(a.max[i], b.max[i]) - MathF.Max(a.min[i], b.min[i]);
        if (depth[i] < depth[axis]) axis = i;
      }
      float side = a.center[axis] < b.center[axis] ? -1 : 1;
      Vector3 move = Vector3.zero, v = rb.velocity;
      move[axis] = side * depth[axis];
      rb.transform.position += move;
      if (v[axis] * side < 0) v[axis] = 0;
      rb.velocity = v;
    }

    // Sweeps the box along direction up to maxDistance and gives the nearest solid collider that it meets,
    // leaving out those that it overlaps at its start. Touching is no overlap.
    public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance)
    {
      hitInfo = default;
      Vector3 d = direction.normalized;
      foreach (Collider c in Colliders().Where(c => !c.isTrigger))
      {
        Vector3 min = c.bounds.min - halfExtents, max = c.bounds.max + halfExtents;
        float enter = 0, leave = hitInfo.collider != null ? hitInfo.distance : maxDistance;
        bool inside = true;
        for (int i = 0; i < 3; i++)
        {
          bool within = center[i] > min[i] + 1e-3f && center[i] < max[i] - 1e-3f;
          inside &= within;
          if (MathF.Abs(d[i]) < 1e-6f)
          {
            if (!within) leave = -1;
            continue;
          }
          float t1 = (min[i] - center[i]) / d[i], t2 = (max[i] - center[i]) / d[i];
          enter = MathF.Max(enter, MathF.Min(t1, t2));
          leave = MathF.Min(leave, MathF.Max(t1, t2));
        }
        if (!inside && enter <= leave) hitInfo = new RaycastHit { collider = c, distance = enter };
      }
      return hitInfo.collider != null;
    }
  }
}
