// Stand-in for the BepInEx mod loader (a host program that cannot be had here): the plug-in
// attribute and base class. The loader's part, adding the plug-in to a GameObject, is the host's.
using System;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) { }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour { }
}
