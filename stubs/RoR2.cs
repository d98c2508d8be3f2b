// Plain stand-in for the game, with the Commando alone, and its hooks.
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public enum SurvivorIndex
    {
        Commando
    }

    public class SurvivorDef
    {
        public GameObject bodyPrefab;
    }

    public static class SurvivorCatalog
    {
        private static SurvivorDef[] survivorDefs;

        public static SurvivorDef GetSurvivorDef(SurvivorIndex survivorIndex) => survivorDefs[(int)survivorIndex];

        // Public here so that the start calls it.
        public static void Init() => On.RoR2.SurvivorCatalog.Run(InitCatalogs);

        // Its own part: builds the Commando and fills both catalogs.
        private static void InitCatalogs()
        {
            var body = new GameObject("CommandoBody");
            var model = new GameObject("mdlCommando", body);
            var material = new Material { name = "matCommando" };
            var baseRendererInfos = new[] { "GunLeft", "GunRight", "Body" }.Select(name => new CharacterModel.RendererInfo { defaultMaterial = material, renderer = new GameObject(name, model).AddComponent<Renderer>() }).ToArray();
            model.AddComponent<CharacterModel>().baseRendererInfos = baseRendererInfos;
            var skinController = model.AddComponent<ModelSkinController>();
            skinController.skins = new[] { "skinCommandoDefault", "skinCommandoAlt" }.Select(name => new SkinDef { name = name, rendererInfos = baseRendererInfos }).ToArray();
            Resources.Assets.Add(("Prefabs/CharacterBodies/CommandoBody", body));
            survivorDefs = new[] { new SurvivorDef { bodyPrefab = body } };
            BodyCatalog.Fill(body, skinController.skins);
        }
    }

    public static class BodyCatalog
    {
        private static GameObject[] bodyPrefabs;
        private static SkinDef[][] skins;

        internal static void Fill(GameObject bodyPrefab, SkinDef[] bodySkins)
        {
            bodyPrefabs = new[] { bodyPrefab };
            skins = new[] { bodySkins };
        }

        public static int FindBodyIndex(GameObject bodyPrefab) => System.Array.IndexOf(bodyPrefabs, bodyPrefab);

        public static SkinDef[] GetBodySkins(int bodyIndex) => skins[bodyIndex];
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;
    }

    public class CharacterModel : MonoBehaviour
    {
        public RendererInfo[] baseRendererInfos;

        public struct RendererInfo
        {
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public Renderer renderer;
        }
    }

    /// <summary>
    /// In the game SkinDef derives from ScriptableObject; this stub is a plain object made with
    /// new, and its nested structs below carry no fields.
    /// </summary>
    public class SkinDef : Object
    {
        public Sprite icon;
        public string nameToken;
        public GameObject rootObject;
        public SkinDef[] baseSkins;
        public string unlockableName;
        public GameObjectActivation[] gameObjectActivations;
        public CharacterModel.RendererInfo[] rendererInfos;
        public MeshReplacement[] meshReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;

        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }

        public struct GameObjectActivation
        {
        }

        public struct ProjectileGhostReplacement
        {
        }

        public struct MinionSkinReplacement
        {
        }
    }
}

namespace On.RoR2
{
    public static class SurvivorCatalog
    {
        public delegate void orig_Init();

        public delegate void hook_Init(orig_Init orig);

        public static event hook_Init Init;

        // Each hook runs around the ones added before it.
        internal static void Run(orig_Init orig) => (Init?.GetInvocationList() ?? []).Cast<hook_Init>().Aggregate(orig, (inner, hook) => () => hook(inner))();
    }
}
