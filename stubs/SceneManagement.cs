// Stand-in for Unity's scene manager and UI text: the host registers a builder for each scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name);

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new();
        static Scene active;
        static string requested;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string name) => requested = name;

        internal static void Load()
        {
            if (requested != null)
            {
                GameObject.all.Where(o => !o.kept).ToList().ForEach(Object.Destroy);
                active.name = requested;
                requested = null;
                // Unregistered names throw here after destroying objects; Unity logs an error and
                // loads nothing.
                builders[active.name]();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
