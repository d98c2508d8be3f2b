/*
 * Starts the plug-in and the game catalogs as the host would, then prints every Commando skin with
 * each renderer's main texture and replacement mesh.
 */
using System;
using System.Linq;
using RoR2;
using UnityEngine;

// The host's part, as the loader and the game do it.
new GameObject().AddComponent<BobaFett.BobaFett>();
SurvivorCatalog.Init();

var commando = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Commando).bodyPrefab;
foreach (var skin in BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(commando)))
{
    Console.WriteLine(skin.name);
    foreach (var info in skin.rendererInfos)
    {
        // A null meshReplacements array and a missing entry for this renderer (a default struct)
        // both give a null mesh.
        var mesh = skin.meshReplacements?.FirstOrDefault(replacement => replacement.renderer == info.renderer).mesh;
        Console.WriteLine($"    {info.renderer.name}: {info.defaultMaterial.GetTexture("_MainTex")?.name}, {mesh?.name}");
    }
}
