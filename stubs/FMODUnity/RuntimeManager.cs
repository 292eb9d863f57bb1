// Stands in for FMOD for Unity: a device that records the event paths played instead of sounding them.
using System.Collections.Generic;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static readonly List<string> played = new List<string>();
        public static void PlayOneShot(string path, Vector3 position = default(Vector3)) { played.Add(path); }
    }
}
