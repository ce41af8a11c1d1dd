/*
 * Loads a prefab from a bundle file in the data folder, instantiates it, and advances the frame
 * loop with Step while reading the tint colour that the instance's component animates on its
 * material. One test follows the colour through the middle of its range to a fixed end value. The
 * other shows that deactivating the object freezes the colour and reactivating it starts the
 * animation again.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// A game component loaded from a bundle, instantiated, and driven by the frame loop through its lifecycle and a
    /// coroutine.
    /// </summary>
    public class EngineLoopTests : EngineTest
    {
        private static GameObject LoadGlow()
        {
            AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(DataFolder, "glow.bundle.json"));
            return Object.Instantiate(bundle.LoadAsset<GameObject>("Glow"));
        }

        [Fact]
        public void ColourAnimationRunsOverItsTimeAndStopsAtTheGradientsEnd()
        {
            GameObject glow = LoadGlow();
            // The material is fetched once, and the same object is read after every Step, so each
            // check sees what the animation has written to it by then.
            Material material = glow.GetComponent<MeshRenderer>().material;

            Step(15);
            Color midway = material.GetColor("_TintColor");
            // After 15 steps red must lie strictly between its start and end ranges, which shows
            // the colour moves over time rather than jumping.
            Assert.InRange(midway.r, 0.3f, 0.7f);

            Step(30);
            Color end = material.GetColor("_TintColor");
            Assert.InRange(end.r, 0.95f, 1f);
            Assert.InRange(end.g, 0.47f, 0.5f);

            Step(10);
            // Ten further steps leave the colour exactly equal, so the animation stops at the
            // gradient's end instead of looping.
            Assert.Equal(end, material.GetColor("_TintColor"));
        }

        [Fact]
        public void DisablingStopsTheAnimationAndEnablingRestartsIt()
        {
            GameObject glow = LoadGlow();
            Material material = glow.GetComponent<MeshRenderer>().material;
            Step(10);
            glow.SetActive(false);
            Color stopped = material.GetColor("_TintColor");

            Step(10);
            Assert.Equal(stopped, material.GetColor("_TintColor"));

            glow.SetActive(true);
            Step(1);
            // After one frame red is below the frozen value, so the animation began again from its
            // start rather than resuming where it stopped.
            Assert.True(material.GetColor("_TintColor").r < stopped.r);
        }
    }
}
