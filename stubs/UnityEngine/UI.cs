// Stand-in for the Unity engine: the UI components whose state the host's `show` prints, and the
// scene list that the host registers.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
        /// <summary>What the scene wires to the button.</summary>
        public Action onClick;
    }

    public class Image : Component
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The build list: each scene's name and what builds its objects.</summary>
        public static List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static int pending = -1;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
        public static void LoadScene(string sceneName) => pending = scenes.FindIndex(s => s.name == sceneName);
        public static Scene GetActiveScene() => active;

        /// <summary>Removes the old scene's objects, builds the new ones, then enables and starts them.</summary>
        internal static void LoadPending()
        {
            if (pending < 0) return;
            active = new Scene { buildIndex = pending, name = scenes[pending].name };
            pending = -1;
            Engine.roots.Clear();
            scenes[active.buildIndex].build();
            foreach (GameObject g in Engine.roots.ToList().Where(g => g.activeSelf)) g.Enable();
            foreach (GameObject g in Engine.Live())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>()) b.Begin();
        }
    }
}
