// Stand-in for the Unity engine (see README): the host's part, what the editor and the player would do.
// It runs frames, holds the keys, axes and mouse, delivers contacts and mouse clicks, builds scenes by
// name and names the project's user layers. Only the example and the tests call it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Host
    {
        readonly List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

        // A new host starts an empty world with the project settings' layers.
        public Host()
        {
            GameObject.DestroyAll(null);
            Object.pendingDestroy.Clear();
            MonoBehaviour.coroutines.Clear();
            SceneManager.scenes.Clear();
            SceneManager.loaded.Clear();
            Input.down.Clear();
            Input.held.Clear();
            Input.axes.Clear();
            Debug.messages.Clear();
            Time.timeScale = 1f;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Application.quit = false;
            LayerMask.layers["SmallCharacter"] = 8;
            LayerMask.layers["BigCharacter"] = 9;
        }

        public IReadOnlyList<string> LoadedScenes => SceneManager.loaded;
        public IReadOnlyList<string> Log => Debug.messages;
        public bool QuitCalled => Application.quit;

        public void RegisterScene(string sceneName, Action build) => SceneManager.scenes[sceneName] = build;

        // A prefab: an asset that only its instances bring into the scene.
        public GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name) { asset = true };
            GameObject.all.Remove(prefab);
            return prefab;
        }

        public IEnumerable<T> FindAll<T>() => GameObject.all.SelectMany(go => go.components.OfType<T>()).ToList();

        public void Press(KeyCode key) => Input.down.Add(key);
        public void Hold(KeyCode key) => Input.held.Add(key);
        public void Release(KeyCode key) => Input.held.Remove(key);
        public void SetAxis(string axisName, float value) => Input.axes[axisName] = value;

        public void Enter(Collider a, Collider b) => Contact(a, b, "Enter");
        public void Exit(Collider a, Collider b) => Contact(a, b, "Exit");

        // A trigger on either side makes it a trigger contact, else a collision.
        void Contact(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Send(a.gameObject, "OnTrigger" + phase, b);
                Send(b.gameObject, "OnTrigger" + phase, a);
                return;
            }
            if (phase == "Enter") touching.Add((a, b));
            else touching.Remove((a, b));
            Collide(a, b, "OnCollision" + phase);
        }

        public void MouseDown(Collider collider, Vector3 mousePosition)
        {
            Input.mousePosition = mousePosition;
            Send(collider.gameObject, "OnMouseDown", null);
        }

        public void MouseDrag(Collider collider, Vector3 mousePosition)
        {
            Input.mousePosition = mousePosition;
            Send(collider.gameObject, "OnMouseDrag", null);
        }

        // One frame: Start where due, a physics step unless paused, Update, coroutines, destruction.
        public void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.now += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                if (!b.isActiveAndEnabled) continue;
                b.started = true;
                b.Send("Start");
            }
            if (Time.timeScale > 0f)
            {
                Call("FixedUpdate");
                touching.RemoveAll(pair => pair.Item1 == null || pair.Item2 == null);
                foreach ((Collider a, Collider b) in touching.ToList()) Collide(a, b, "OnCollisionStay");
            }
            Call("Update");
            MonoBehaviour.RunCoroutines();
            Object.DestroyPending();
            Input.down.Clear();
        }

        public void Run(float seconds)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += Time.fixedDeltaTime) Frame();
        }

        static List<MonoBehaviour> Behaviours() => GameObject.all.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && b.isActiveAndEnabled) b.Send(message);
            }
        }

        static void Collide(Collider a, Collider b, string message)
        {
            Send(a.gameObject, message, new Collision(b));
            Send(b.gameObject, message, new Collision(a));
        }

        static void Send(GameObject target, string message, object arg)
        {
            if (!target.activeInHierarchy) return;
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList()) b.Send(message, arg);
        }
    }
}
