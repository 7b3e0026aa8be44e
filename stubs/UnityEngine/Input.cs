// Stand-in for Unity's input and event system (not the engine itself): one pointer that the host
// moves onto objects by name, keys pressed for a frame, OnMouse* messages for the collider under
// the pointer, and the UI pointer, drag and drop handlers fired as Unity's input module fires them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Only None and Q are defined here; Unity's KeyCode covers the whole keyboard, the mouse
    /// buttons and joysticks.
    /// </summary>
    public enum KeyCode { None = 0, Q = 113 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Carries only position and phase; Unity's Touch also has fingerId, deltaPosition, tapCount
    /// and more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Pointer.position;
        /// <summary>
        /// Only button 0 is ever reported as down, held or up, so any other index gives false;
        /// Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Pointer.pressedThisFrame;
        public static bool GetMouseButton(int button) => button == 0 && Pointer.held;
        public static bool GetMouseButtonUp(int button) => button == 0 && Pointer.releasedThisFrame;
        public static bool GetKeyDown(KeyCode key) => Pointer.keysDown.Contains(key);
        /// <summary>"Mouse X": the pointer's move this frame, scaled as Unity's default axis (0.1).</summary>
        public static float GetAxis(string axis) => axis == "Mouse X" ? Pointer.delta.x * 0.1f : 0f;
        public static Touch[] touches => Pointer.touches.ToArray();
        public static int touchCount => Pointer.touches.Count;
        public static Touch GetTouch(int index) => Pointer.touches[index];
    }

    /// <summary>The player's pointer, moved by the host program and the tests.</summary>
    public static class Pointer
    {
        internal static Vector3 position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        internal static Vector3 delta;
        internal static bool pressedThisFrame, releasedThisFrame, held;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();
        static GameObject ui, world, lastWorld, mouseDownTarget;
        static bool moved, movedSincePress;
        static readonly List<GameObject> hovered = new List<GameObject>();
        static PointerEventData data = new PointerEventData();
        static int moves;

        internal static void Reset()
        {
            ui = world = lastWorld = mouseDownTarget = null;
            pressedThisFrame = releasedThisFrame = held = moved = movedSincePress = false;
            keysDown.Clear(); touches.Clear(); hovered.Clear();
            data = new PointerEventData();
        }

        /// <summary>Moves the pointer onto a UI object and/or an object with a collider (either may be null).</summary>
        public static void MoveTo(GameObject uiTarget, GameObject worldTarget = null)
        {
            ui = uiTarget;
            world = worldTarget;
            moves++;
            // Unlike Unity, the position has no tie to the target's place on screen: it steps
            // around the centre by move count, e.g. the 8th move gives centre + (40, 90).
            var next = new Vector3(Screen.width / 2f + (moves % 7) * 40, Screen.height / 2f + (moves % 5) * 30, 0);
            delta = next - position;
            position = next;
            moved = true;
            if (held) movedSincePress = true;
        }

        /// <summary>Moves onto one object: a collider object becomes the world target, anything else the UI target.</summary>
        public static void MoveTo(GameObject target)
        {
            if (target != null && (target.GetComponent<Collider>() != null || target.GetComponent<Collider2D>() != null)) MoveTo(null, target);
            else MoveTo(target, null);
        }

        public static void Press() { pressedThisFrame = true; held = true; movedSincePress = false; }
        public static void Release() { releasedThisFrame = true; held = false; }
        public static void Key(KeyCode key) => keysDown.Add(key);
        public static void SetTouches(params Touch[] t) { touches.Clear(); touches.AddRange(t); }

        /// <summary>The object under the pointer that Physics.Raycast reports.</summary>
        internal static GameObject WorldHit =>
            world && world.activeInHierarchy && (world.GetComponent<Collider>()?.enabled == true || world.GetComponent<Collider2D>()?.enabled == true)
                ? world : null;

        /// <summary>
        /// Sends only OnMouseEnter, OnMouseExit, OnMouseDown and OnMouseUp; Unity also sends
        /// OnMouseOver each frame, OnMouseDrag while held and OnMouseUpAsButton on release over the
        /// pressed collider.
        /// </summary>
        internal static void SendMouseEvents()
        {
            var hit = WorldHit;
            if (hit != lastWorld)
            {
                if (lastWorld) lastWorld.SendMessage("OnMouseExit");
                if (hit) hit.SendMessage("OnMouseEnter");
                lastWorld = hit;
            }
            if (pressedThisFrame && hit) { mouseDownTarget = hit; hit.SendMessage("OnMouseDown"); }
            if (releasedThisFrame && mouseDownTarget)
            {
                mouseDownTarget.SendMessage("OnMouseUp");
                mouseDownTarget = null;
            }
        }

        internal static void ProcessUi()
        {
            var over = ui && ui.activeInHierarchy ? ui : null;
            data.position = position;
            if (pressedThisFrame)
            {
                data.eligibleForClick = true;
                data.dragging = false;
                if (data.pointerEnter != over) EnterExit(over);
                var pressed = ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(data))
                              ?? GetEventHandler<IPointerClickHandler>(over);
                data.pointerPress = pressed;
                data.pointerDrag = GetEventHandler<IDragHandler>(over);
            }
            if (releasedThisFrame)
            {
                Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                var upHandler = GetEventHandler<IPointerClickHandler>(over);
                if (data.pointerPress != null && data.pointerPress == upHandler && data.eligibleForClick)
                    Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
                else if (data.pointerDrag != null && data.dragging)
                    ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(data));
                data.eligibleForClick = false;
                data.pointerPress = null;
                if (data.pointerDrag != null && data.dragging) Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
                data.dragging = false;
                data.pointerDrag = null;
                if (over != data.pointerEnter) { EnterExit(null); EnterExit(over); }
            }
            if (data.pointerEnter != over) EnterExit(over);
            // Dragging begins on any move after the press, with no pixel drag threshold like the
            // one Unity's EventSystem applies, and IInitializePotentialDragHandler is never
            // called.
            if (held && moved && movedSincePress && data.pointerDrag != null)
            {
                if (!data.dragging)
                {
                    Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                    data.dragging = true;
                }
                if (data.pointerPress != data.pointerDrag)
                {
                    Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }
                Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            }
        }

        internal static void EndFrame()
        {
            pressedThisFrame = releasedThisFrame = moved = false;
            delta = Vector3.zero;
            keysDown.Clear();
        }

        static void EnterExit(GameObject target)
        {
            if (target == null || data.pointerEnter == null)
            {
                foreach (var go in hovered.ToList()) Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
                hovered.Clear();
                if (target == null) { data.pointerEnter = null; return; }
            }
            if (data.pointerEnter == target) return;
            var common = CommonRoot(data.pointerEnter, target);
            for (var t = data.pointerEnter?.transform; t != null; t = t.parent)
            {
                if (common != null && common.transform == t) break;
                Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
                hovered.Remove(t.gameObject);
            }
            data.pointerEnter = target;
            for (var t = target.transform; t != null && t.gameObject != common; t = t.parent)
            {
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
                hovered.Add(t.gameObject);
            }
        }

        static GameObject CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null) return null;
            for (var t1 = a.transform; t1 != null; t1 = t1.parent)
                for (var t2 = b.transform; t2 != null; t2 = t2.parent)
                    if (t1 == t2) return t1.gameObject;
            return null;
        }

        static IEnumerable<T> Handlers<T>(GameObject go) =>
            go == null ? Enumerable.Empty<T>()
                : go.components.Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();

        static GameObject GetEventHandler<T>(GameObject go)
        {
            for (var t = go?.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, System.Action<T> call)
        {
            foreach (var h in Handlers<T>(go))
            {
                try { call(h); }
                catch (System.Exception e) { Engine.LogError(e); }
            }
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, System.Action<T> call)
        {
            var target = GetEventHandler<T>(go);
            Execute(target, call);
            return target;
        }
    }
}
