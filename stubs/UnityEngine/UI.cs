// Stand-in for the Unity engine: UI components, pointer events, UnityEvent and scene management.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// Invokes onClick at every call, whereas Unity first checks that the button is active and
        /// interactable and that the left button was used.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        GameObject pointerOver;

        public bool IsPointerOverGameObject() => pointerOver != null && pointerOver.activeInHierarchy;

        /// <summary>Moves the pointer onto a UI object (null: off the UI), sending exit and enter.</summary>
        public void Point(GameObject target)
        {
            if (ReferenceEquals(target, pointerOver)) return;
            if (pointerOver != null) foreach (var h in pointerOver.components.OfType<IPointerExitHandler>().ToList()) h.OnPointerExit(Data());
            pointerOver = target;
            if (target is null) return;
            Input.mousePosition = target.transform.position;
            foreach (var h in target.components.OfType<IPointerEnterHandler>().ToList()) h.OnPointerEnter(Data());
        }

        /// <summary>A pointer click on a UI object reaches its click handlers in component order.</summary>
        public void Click(GameObject target)
        {
            Point(target);
            foreach (var h in target.components.OfType<IPointerClickHandler>().ToList()) h.OnPointerClick(Data());
        }

        static PointerEventData Data() => new PointerEventData { position = new Vector2(Input.mousePosition.x, Input.mousePosition.y) };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        readonly List<(Object target, string method, Object argument)> persistentCalls = new List<(Object, string, Object)>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>A call set up in a scene: target.method(argument); copies keep it.</summary>
        public void AddPersistentListener(Object target, string method, Object argument = null) => persistentCalls.Add((target, method, argument));

        public void Invoke()
        {
            foreach (var (target, method, argument) in persistentCalls.ToList())
                if (target != null)
                    target.GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == (argument is null ? 0 : 1))
                        .Invoke(target, argument is null ? null : new object[] { argument });
            foreach (var call in listeners.ToList()) call();
        }

        internal UnityEvent Copy(Func<Object, Object> remap)
        {
            var copy = new UnityEvent();
            foreach (var (target, method, argument) in persistentCalls) copy.persistentCalls.Add((remap(target), method, argument is null ? null : remap(argument)));
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        internal static void Loaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        internal static void Reset() => sceneLoaded = null;
    }
}
