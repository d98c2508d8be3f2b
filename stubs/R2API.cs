// Small replacement of the modding library, as far as the plug-in calls it.
using System;
using System.Linq;
using System.Reflection;
using RoR2;
using UnityEngine;

namespace R2API
{
    public class R2APISubmoduleDependencyAttribute(string[] submoduleNames) : Attribute;

    public class AssetBundleResourcesProvider(string modPrefix, AssetBundle bundle)
    {
        internal readonly string ModPrefix = modPrefix;
        internal readonly AssetBundle Bundle = bundle;
    }

    public static class ResourcesAPI
    {
        public static void AddProvider(AssetBundleResourcesProvider provider)
        {
            // Copies every bundle asset into the resource list at once, keyed prefix:name; R2API
            // instead resolves such prefixed paths when Resources.Load is called.
            Resources.Assets.AddRange(provider.Bundle.assets.Select(asset => (provider.ModPrefix + ":" + asset.name, asset)));
        }
    }

    public static class LoadoutAPI
    {
        public class SkinDefInfo
        {
            public Sprite Icon;
            public string Name;
            public string NameToken;
            public GameObject RootObject;
            public SkinDef[] BaseSkins;
            public string UnlockableName;
            public SkinDef.GameObjectActivation[] GameObjectActivations;
            public CharacterModel.RendererInfo[] RendererInfos;
            public SkinDef.MeshReplacement[] MeshReplacements;
            public SkinDef.ProjectileGhostReplacement[] ProjectileGhostReplacements;
            public SkinDef.MinionSkinReplacement[] MinionSkinReplacements;
        }

        // The skin carries each member, in lower camel case.
        public static SkinDef CreateNewSkinDef(SkinDefInfo skinDefInfo)
        {
            var skinDef = new SkinDef();
            foreach (var field in typeof(SkinDefInfo).GetFields())
            {
                typeof(SkinDef).GetField(char.ToLower(field.Name[0]) + field.Name[1..]).SetValue(skinDef, field.GetValue(skinDefInfo));
            }
            return skinDef;
        }
    }
}

namespace R2API.Utils
{
    public static class Reflection
    {
        private const BindingFlags StaticFields = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T GetFieldValue<T>(Type type, string fieldName) => (T)type.GetField(fieldName, StaticFields).GetValue(null);

        public static void SetFieldValue<T>(Type type, string fieldName, T value) => type.GetField(fieldName, StaticFields).SetValue(null, value);
    }
}
