using System;
using System.IO;
using Base;
using Shop.Accessories.Base;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts a fresh engine stand-in with its own persistent data folder, builds the few
    /// objects its job needs as a scene would hold them, and steps frames.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataFolder =
            Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Environment.SetEnvironmentVariable(Application.DataFolderVariable, DataFolder);
            EngineHost.Reset();
        }

        public void Dispose()
        {
            if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
        }

        protected string SaveFile => DataFolder + "/PlayerDataSlot1.dat";

        /// <summary>The game's first object, as its scene holds it; the accessory catalogue follows it.</summary>
        protected static GlobalControl StartGame()
        {
            GlobalControl control = null;
            EngineHost.Build(() => control = new GameObject("GlobalControl").AddComponent<GlobalControl>());
            AllAccessories.Instance.Reset();
            return control;
        }

        /// <summary>Creates an object with a component while a scene is read: Awake waits for setup.</summary>
        protected static T Create<T>(Action<T> setup = null, string name = null) where T : Component
        {
            T component = null;
            EngineHost.Build(() =>
            {
                component = new GameObject(name ?? typeof(T).Name).AddComponent<T>();
                setup?.Invoke(component);
            });
            return component;
        }

        protected static GameObject Child(GameObject parent, string name, string tag = "Untagged")
        {
            var go = new GameObject(name) { tag = tag };
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        protected static void Frames(int count)
        {
            EngineHost.Frames(count);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
