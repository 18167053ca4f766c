// Stand-in for the Unity engine, which is not rebuilt: only the members the game's scripts, the
// example and the tests call. One scene of live GameObjects, held in memory; Destroy acts at once
// rather than at the end of the frame, and the caller plays the engine's Start and Update with
// GameObject.SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal static readonly HashSet<GameObject> Kept = new HashSet<GameObject>();

        public static void DontDestroyOnLoad(Object target)
        {
            Kept.Add(target as GameObject ?? ((Component)target).gameObject);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Scene.SelectMany(go => go.Components).Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>
        /// Only a GameObject is destroyed in this stub; passing a Component does nothing, unlike
        /// Unity, which removes that component from its object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go && Scene.Remove(go))
            {
                Kept.Remove(go);
                go.SendMessage("OnDestroy");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal readonly string name;

        public GameObject(string name)
        {
            this.name = name;
            Scene.Add(this);
        }

        public static GameObject Find(string name)
        {
            return Scene.Find(go => go.name == name);
        }

        public T GetComponent<T>() where T : Component
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Components.Add(component);
            Send(component, "Awake");
            return component;
        }

        /// <summary>
        /// A method name that no component has is ignored silently here, unlike Unity's default,
        /// which logs an error when no receiver is found.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var component in Components.ToArray())
                Send(component, methodName);
        }

        static void Send(Component component, string methodName)
        {
            component.GetType()
                .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(component, null);
        }
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer }

    public static class Application
    {
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;
    }

    /// <summary>Kept in memory for the process, not saved to disk.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> Prefs = new Dictionary<string, object>();

        public static int GetInt(string key) => Prefs.TryGetValue(key, out var value) && value is int number ? number : 0;
        public static string GetString(string key) => Prefs.TryGetValue(key, out var value) && value is string text ? text : "";
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void DeleteAll() => Prefs.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "" };

        public static Scene GetActiveScene() => active;

        /// <summary>Makes the scene the active one and destroys the objects not kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string sceneName)
        {
            // The switch and the destruction happen at once here, whereas Unity completes a
            // LoadScene in the next frame.
            active = new Scene { name = sceneName };
            foreach (var go in Object.Scene.Where(go => !Object.Kept.Contains(go)).ToArray())
                Object.Destroy(go);
        }
    }
}
