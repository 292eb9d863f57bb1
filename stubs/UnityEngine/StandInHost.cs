// Stand-in hook: plays the host engine's part (frames, scene registry, input, application messages, reset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class StandInHost
    {
        /// <summary>Every exception a message or coroutine threw (Unity logs it and goes on); cleared by Reset.</summary>
        public static readonly List<Exception> loggedExceptions = new List<Exception>();

        /// <summary>Folder that Resources.Load reads (default: "Resources" beside the running assembly).</summary>
        public static string resourcesRoot = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Code that creates a scene's root objects; it runs inside the load, and Awake/OnEnable of the new
        /// objects run once it has returned (all of the scene exists first, as in Unity).</summary>
        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

        /// <summary>One frame: pending scene load, Start of new behaviours, Update, coroutines, end-of-frame destroys.</summary>
        public static void Frame(float deltaTime = 1f / 60f) { Engine.Frame(deltaTime); }

        public static void RunSeconds(float seconds)
        {
            int n = (int)Math.Ceiling(seconds * 60 - 1e-4);
            for (int i = 0; i < n; i++) Engine.Frame(1f / 60f);
        }

        public static void SetTouch(TouchPhase phase, Vector2 position) { Input.SetTouch(phase, position); }
        public static void ClearTouches() { Input.ClearTouches(); }
        public static void PressKey(KeyCode key) { Input.PressKey(key); }

        public static void SendApplicationPause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }
        public static void SendApplicationQuit() { Engine.Broadcast("OnApplicationQuit"); PlayerPrefs.Save(); }

        /// <summary>Tests: destroys every object (DontDestroyOnLoad too) and forgets scenes, input, time, PlayerPrefs
        /// cache, Resources cache, sounds played, screen size and logged exceptions.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Input.ClearTouches(); Input.EndFrame();
            PlayerPrefs.Forget();
            Resources.Forget();
            FMODUnity.RuntimeManager.played.Clear();
            Screen.width = 1080; Screen.height = 1920;
            loggedExceptions.Clear();
        }
    }
}
