/*
 * Adds a new skin to the Commando survivor when the game starts. On Awake, the plugin loads an
 * embedded asset bundle once and registers it with ResourcesAPI under the "@BobaFett" prefix. It
 * then hooks SurvivorCatalog.Init so that AddBobaFett runs only after the catalog has been built.
 * AddBobaFett clones Commando's default material twice, fills in textures from the bundle, and
 * builds a SkinDef that swaps the meshes and materials on three of Commando's renderers. It then
 * appends that skin to the model's skin list and writes the list into BodyCatalog's private skins
 * table.
 */
using BepInEx;
using R2API;
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using R2API.Utils;
using RoR2;

namespace BobaFett
{
    /// <summary>
    /// Declares R2API and its named submodules as requirements, so their APIs are loaded before
    /// this plugin uses them.
    /// </summary>
    [BepInDependency("com.bepis.r2api")]
    [BepInPlugin("com.ExampleAuthor.BobaFett", "BobaFett", "1.2.0")]
    [R2APISubmoduleDependency(new string[]
    {
        "PrefabAPI",
        "LoadoutAPI",
        "SurvivorAPI",
        "ResourcesAPI"
    })]
    public class BobaFett : BaseUnityPlugin
    {
        // Static, so the bundle is shared by every instance and read from the embedded resource
        // only once.
        public static AssetBundle MainAssetBundle = null;
        public static AssetBundleResourcesProvider Provider;

        private void Awake()
        {
            // Skips the load when an earlier instance has already set the bundle.
            if (MainAssetBundle == null)
            {
                using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BobaFett.boba"))
                {
                    MainAssetBundle = AssetBundle.LoadFromStream(assetStream);
                    Provider = new AssetBundleResourcesProvider("@BobaFett", MainAssetBundle);
                    ResourcesAPI.AddProvider(Provider);
                }
            }

            // The original Init runs first, so GetSurvivorDef in AddBobaFett finds Commando's
            // definition already present.
            On.RoR2.SurvivorCatalog.Init += (orig) =>
            {
                orig();
                AddBobaFett();
            };
        }

        private void AddBobaFett()
        {
            // Every later step edits this Commando body prefab in place, so the skin ends up on
            // Commando itself.
            var orig = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Commando).bodyPrefab;

            // Indices 0, 1 and 2 of this array are used below, so they depend on the order of
            // renderers in the prefab's hierarchy.
            var originalRenderers = orig.GetComponentsInChildren<Renderer>();

            var modelSkinController = orig.GetComponentInChildren<ModelSkinController>();
            var model = modelSkinController.gameObject;

            // Instantiate makes a copy, so the texture changes below leave Commando's own default
            // material untouched.
            var boba = Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial;
            boba = UnityEngine.Object.Instantiate(boba);
            boba.SetColor("_Color", Color.white);
            // The bundle's material stores its textures under Unity's standard names (_MainTex,
            // _EmissionMap, _BumpMap), and these are copied into the game shader's slots
            // (_MainTex, _EmTex, _NormalTex).
            boba.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("BobaMat").GetTexture("_MainTex"));
            boba.SetColor("_EmColor", Color.white);
            boba.SetFloat("_EmPower", 0);
            boba.SetTexture("_EmTex", MainAssetBundle.LoadAsset<Material>("BobaMat").GetTexture("_EmissionMap"));
            boba.SetFloat("_NormalStrength", 1f);
            boba.SetTexture("_NormalTex", MainAssetBundle.LoadAsset<Material>("BobaMat").GetTexture("_BumpMap"));

            // Same steps as the body material, but using the bundle's "Gun" material.
            var gun = Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial;
            gun = UnityEngine.Object.Instantiate(gun);
            gun.SetColor("_Color", Color.white);
            gun.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("Gun").GetTexture("_MainTex"));
            gun.SetColor("_EmColor", Color.white);
            gun.SetFloat("_EmPower", 0);
            gun.SetTexture("_EmTex", MainAssetBundle.LoadAsset<Material>("Gun").GetTexture("_EmissionMap"));
            gun.SetFloat("_NormalStrength", 1f);
            gun.SetTexture("_NormalTex", MainAssetBundle.LoadAsset<Material>("Gun").GetTexture("_BumpMap"));

            // With skins[0] as its only base skin, the new skin starts from Commando's default
            // skin and overrides only the listed renderers.
            LoadoutAPI.SkinDefInfo skinDefInfo = new LoadoutAPI.SkinDefInfo
            {
                Icon = MainAssetBundle.LoadAsset<Sprite>("icon"),
                Name = "BobaFett",
                NameToken = "Boba Fett",
                RootObject = model,
                BaseSkins = new SkinDef[]
                {
                    modelSkinController.skins[0]
                },
                UnlockableName = "",
                GameObjectActivations = new SkinDef.GameObjectActivation[]
                {

                },
                RendererInfos = new CharacterModel.RendererInfo[]
                {
                    new CharacterModel.RendererInfo
                    {
                        // Each renderer here also appears in MeshReplacements. Index 2 takes the
                        // "boba" material with the "BobaMesh" mesh. Indices 0 and 1 take the "gun"
                        // material with the "Gun" mesh. Reordering the renderers means changing
                        // both lists together.
                        defaultMaterial = boba,
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = originalRenderers[2]
                    },

                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = gun,
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = originalRenderers[0]
                    },

                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = gun,
                        defaultShadowCastingMode = ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = originalRenderers[1]
                    },


                 },
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        // Mesh names must match assets in the bundle; both gun renderers share the
                        // single "Gun" mesh.
                        mesh = MainAssetBundle.LoadAsset<Mesh>("BobaMesh"),
                        renderer = originalRenderers[2]
                    },

                    new SkinDef.MeshReplacement
                    {
                        mesh = MainAssetBundle.LoadAsset<Mesh>("Gun"),
                        renderer = originalRenderers[0]
                    },

                    new SkinDef.MeshReplacement
                    {
                        mesh = MainAssetBundle.LoadAsset<Mesh>("Gun"),
                        renderer = originalRenderers[1]
                    }

                },
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[]
                {

                },
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[]
                {

                }
            };

            // Array.Resize allocates a larger array and puts it back into the field, so a list of
            // 2 skins becomes 3 and the new skin takes index 2.
            Array.Resize(ref modelSkinController.skins, modelSkinController.skins.Length + 1);
            modelSkinController.skins[modelSkinController.skins.Length - 1] = LoadoutAPI.CreateNewSkinDef(skinDefInfo);

            // BodyCatalog keeps its own skins array per body index, so the new array from Resize
            // has to be placed there as well.
            SkinDef[][] newSkins = Reflection.GetFieldValue<SkinDef[][]>(typeof(BodyCatalog), "skins");
            newSkins[BodyCatalog.FindBodyIndex(orig)] = modelSkinController.skins;
            // Stores the updated table back into BodyCatalog's private static field.
            Reflection.SetFieldValue(typeof(BodyCatalog), "skins", newSkins);
        }
    }
}
