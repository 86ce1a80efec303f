// Stand-in for the Unity engine's scripting API (UnityEngine, UnityEngine.Events, UnityEngine.UI):
// only the members the game's scripts call. There is no renderer, physics or audio; the scene's
// objects live in Engine (Engine.cs), which sends the messages Unity would.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static void Destroy(Object obj)
        {
            if (obj is Component component)
                Engine.Remove(component);
        }

        public static void DestroyImmediate(Object obj) => Destroy(obj);
    }

    public class GameObject : Object
    {
        public Transform transform { get; } = new Transform();

        public GameObject(string name) => this.name = name;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Engine.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class =>
            Engine.Components.Where(c => c.gameObject == this).OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal bool destroyed;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 forward => rotation * Vector3.forward;

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
        public void Rotate(float xAngle, float yAngle, float zAngle) => rotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => this * (1 / magnitude);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        static Quaternion AngleAxis(float degrees, Vector3 axis)
        {
            var half = degrees * MathF.PI / 360;
            return new Quaternion(axis.x * MathF.Sin(half), axis.y * MathF.Sin(half), axis.z * MathF.Sin(half), MathF.Cos(half));
        }

        /// <summary>Rotates about z, then x, then y, in degrees, as Unity does.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

        /// <summary>Turns the forward axis onto the given direction, keeping the up axis upright.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            return Euler(-MathF.Asin(f.y) * 180 / MathF.PI, MathF.Atan2(f.x, f.z) * 180 / MathF.PI, 0);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var p = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(p.x, p.y, p.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0, 0, 0);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Set once the game asks to quit; the host's frame loop stops on it.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void Quit() => QuitRequested = true;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Components.OfType<Camera>().FirstOrDefault();
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color;

        public Material(Shader shader) => this.shader = shader;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];
        public Material[] materials;
        public float startWidth;
        public float endWidth;
        public bool useWorldSpace = true;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    /// <summary>A sphere at the object's position; a trigger reports the colliders that enter it.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public int order { get; }

        public DefaultExecutionOrder(int order) => this.order = order;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Events
{
    /// <summary>The Inspector's wiring: the scene adds the listeners.</summary>
    public class UnityEvent
    {
        Action calls;

        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        Action<T0> calls;

        public void AddListener(Action<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1;
        public Sprite sprite;
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>Present only so that the namespace exists; no script uses it.</summary>
    public class FormerlySerializedAsAttribute : Attribute { }
}
