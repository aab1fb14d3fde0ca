// Stand-in for the Unity engine: scene loading from a build list that the host supplies, and the UI
// text, button and event that the scripts in src/ use. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction m_Calls;

        public void AddListener(UnityAction call) => m_Calls += call;

        public void Invoke() => m_Calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(int buildIndex, string name);

    public static class SceneManager
    {
        // The scenes by build index, each with what builds its objects.
        public static readonly List<(string name, Action build)> buildList = new List<(string name, Action build)>();

        private static Scene s_Active = new Scene(-1, null);
        private static int s_Pending = -1;

        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName) => LoadScene(buildList.FindIndex(scene => scene.name == sceneName));

        public static void LoadScene(int sceneBuildIndex) => s_Pending = sceneBuildIndex;

        internal static void LoadPending()
        {
            if (s_Pending < 0)
            {
                return;
            }
            Engine.objects.Clear();
            s_Active = new Scene(s_Pending, buildList[s_Pending].name);
            s_Pending = -1;
            buildList[s_Active.buildIndex].build();
        }
    }
}
