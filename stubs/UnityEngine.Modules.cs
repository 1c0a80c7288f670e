// Stand-ins for the engine's modules that src/ uses (UI, SceneManagement, EventSystems, AI), which cannot
// be had here: the members that src/ calls and the host's click, on the rules of UnityEngine.cs.
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        /// <summary>
        /// What the host calls when a player clicks this button.
        /// </summary>
        public Action onClick;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame every loaded object is unloaded and the scene under that index is built.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.s_pendingScene = sceneBuildIndex.ToString();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// No navmesh: the agent walks straight to its destination at its speed.
    /// </summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public Vector3 destination;
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;

        public bool pathPending => false;

        public float remainingDistance => Vector3.Distance(transform.position, destination);

        private void Update()
        {
            float step = speed * Time.deltaTime;
            float remaining = remainingDistance;
            if (isStopped || remaining == 0f)
            {
                return;
            }
            transform.position = step >= remaining ? destination : transform.position + (destination - transform.position) * (step / remaining);
        }
    }
}
