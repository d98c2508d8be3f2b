// Plain stand-in for the plug-in loader.
using System;
using UnityEngine;

namespace BepInEx
{
    public class BaseUnityPlugin : MonoBehaviour
    {
    }

    public class BepInDependencyAttribute(string dependencyGuid) : Attribute;

    public class BepInPluginAttribute(string guid, string name, string version) : Attribute;
}
