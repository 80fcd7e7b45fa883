// Stand-in for the Unity engine: Application.LoadLevel and LoadLevelAsync. Engine scenes are not here: loading
// a scene destroys what DontDestroyOnLoad did not keep, then makes the scene's GameObject with its scene class,
// found by name among the game's classes ("Scene<name>", else "<name>", else the Scene... class of the namespace
// named <name>, as a menu's scene of its own namespace holds); a scene with no class is not loaded, with
// an error, as Unity does for a scene missing from the build. The scene's other objects and its serialized fields
// stay empty, unless SceneContents (a test) gives them, before the scene wakes, as the scene file would, or the
// blank placeholders fill the scene class's empty fields (Blank.cs). As in
// Unity, the load happens at the end of the frame.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AsyncOperation
    {
        internal AsyncOperation(string sceneName) { SceneName = sceneName; }

        internal string SceneName { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        public bool isDone { get; internal set; }
    }

    public static partial class Application
    {
        static AsyncOperation _pending;

        /// <summary>What the engine scene would hold: called with the scene's object, before it wakes, to give it
        /// its serialized fields and objects. None by default: the scene's fields stay empty.</summary>
        public static Action<GameObject> SceneContents { get; set; }

        /// <summary>What an asset bundle would hold (its prefabs, engine assets) that a test gives: called with the
        /// bundle's name as it loads; the first object given is the main asset. None by default: a bundle holds a
        /// blank placeholder.</summary>
        public static Func<string, Object[]> BundleContents { get; set; }

        public static void LoadLevel(string name) { _pending = new AsyncOperation(name); }

        public static AsyncOperation LoadLevelAsync(string name) { return _pending = new AsyncOperation(name); }

        /// <summary>Called by the player loop at the end of a frame.</summary>
        internal static void LoadPendingLevel()
        {
            if (_pending == null || !_pending.allowSceneActivation) return;
            AsyncOperation operation = _pending;
            _pending = null;
            Type sceneClass = FindSceneClass(operation.SceneName);
            if (sceneClass == null)
            {
                Debug.LogError("Scene '" + operation.SceneName + "' couldn't be loaded: no scene class of that name is in the build");
                return;
            }
            foreach (var go in PlayerLoop.Objects.ToArray())
            {
                if (!go.Destroyed && go.transform.parent == null && !go.KeptOnLoad) go.DestroyNow();
            }
            loadedLevelName = operation.SceneName;
            Debug.Log("LoadLevel: " + operation.SceneName + " (" + sceneClass.FullName + ")");
            var scene = new GameObject(operation.SceneName);
            scene.SetActive(false);
            scene.AddComponent(sceneClass);
            if (SceneContents != null) SceneContents(scene);
            if (blankPlaceholders) foreach (var c in scene.GetComponents<MonoBehaviour>()) Blank.Fill(c, Blank.Shared.ToArray());
            // The scene's other objects wake before the scene class (a scene script's Awake may turn them off).
            scene.SetActiveQuietly(true);
            foreach (Transform child in scene.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf) PlayerLoop.Activated(child.gameObject);
            }
            foreach (var c in scene.Components.ToArray()) PlayerLoop.Awaken(c);
            foreach (var go in PlayerLoop.Objects.ToArray())
            {
                foreach (var c in go.Components.ToArray()) PlayerLoop.Send(c, "OnLevelWasLoaded", 0);
            }
            operation.isDone = true;
        }

        static Type FindSceneClass(string name)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract)
                .ToList();
            return types.FirstOrDefault(t => t.Name == "Scene" + name) ?? types.FirstOrDefault(t => t.Name == name)
                ?? types.FirstOrDefault(t => t.Name.StartsWith("Scene") && t.Namespace != null && t.Namespace.EndsWith("." + name));
        }
    }
}
