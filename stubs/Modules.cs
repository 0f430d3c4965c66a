// Stand-in for the Unity engine's scene manager, events and UI, TextMesh Pro and Cinemachine (see
// README). Scenes are built by the code that the host registers under their names.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> loaded = new List<string>();
        internal static string building;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// Unity finishes a LoadScene in the next frame. Here the old objects are destroyed and the
        /// builder runs at once, inside the call.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!scenes.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                GameObject.DestroyAll(null);
                loaded.Clear();
            }
            loaded.Add(sceneName);
            building = sceneName;
            build();
            building = null;
        }

        /// <summary>
        /// Unity's UnloadSceneAsync returns an operation that completes later. Here it returns
        /// nothing and the objects are gone before the call returns.
        /// </summary>
        public static void UnloadSceneAsync(string sceneName)
        {
            if (loaded.Remove(sceneName)) GameObject.DestroyAll(sceneName);
            else Debug.LogError("Scene to unload is invalid");
        }
    }
}

namespace UnityEngine.Events
{
    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        event Action calls;

        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        event Action<T0> calls;

        public void AddListener(Action<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UIElements
{
    // Only imported by a script; a namespace reaches another assembly only through a type in it.
    internal class VisualElement { }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace Unity.Cinemachine
{
    public class CinemachineCamera : Behaviour
    {
        public int Priority;
        public Transform Follow;
        public Transform LookAt;
    }

    public class CinemachineBrain : Behaviour { }
}
