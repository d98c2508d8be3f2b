/*
 * Checks, with xUnit, what the BobaFett plug-in leaves behind once it has started and the survivor
 * catalog has initialized: its embedded bundle loaded and registered under a prefix, and its skin
 * appended to the Commando.
 */
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BobaFettTests
    {
        // As the loader and the game do.
        static BobaFettTests()
        {
            // The static constructor runs once for the class, so both tests share a single start
            // and a single catalog build.
            new GameObject().AddComponent<BobaFett.BobaFett>();
            SurvivorCatalog.Init();
        }

        [Fact]
        public void StartLoadsTheEmbeddedBundleOnceUnderThePrefix()
        {
            var bundle = BobaFett.BobaFett.MainAssetBundle;
            var icon = bundle.LoadAsset<Sprite>("icon");
            Assert.NotNull(icon);
            Assert.Same(icon, Resources.Load<Sprite>("@BobaFett:icon"));
            // A second plug-in component must leave the bundle already loaded in place.
            new GameObject().AddComponent<BobaFett.BobaFett>();
            Assert.Same(bundle, BobaFett.BobaFett.MainAssetBundle);
        }

        [Fact]
        public void SkinIsAppendedLastToTheCommandoAndTheBodyCatalog()
        {
            var commando = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Commando).bodyPrefab;
            var skins = commando.GetComponentInChildren<ModelSkinController>().skins;
            var skin = skins.Last();
            Assert.Equal(new[] { "skinCommandoDefault", "skinCommandoAlt", "BobaFett" }, skins.Select(skinDef => skinDef.name));
            // Same instance: the body catalog holds the controller's array, not a copy.
            Assert.Same(skins, BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(commando)));
            Assert.Same(skins[0], skin.baseSkins.Single());
            Assert.Equal(new[] { "Body BobaAlbedo BobaNormal BobaMesh", "GunLeft GunAlbedo GunNormal Gun", "GunRight GunAlbedo GunNormal Gun" }, skin.rendererInfos.Select(info =>
                $"{info.renderer.name} {info.defaultMaterial.GetTexture("_MainTex").name} {info.defaultMaterial.GetTexture("_NormalTex").name} {skin.meshReplacements.Single(replacement => replacement.renderer == info.renderer).mesh.name}"));
            // The Commando's own base material still has no main texture, so the skin's materials
            // are separate instances.
            Assert.Null(commando.GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial.GetTexture("_MainTex"));
        }
    }
}
