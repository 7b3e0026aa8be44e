// Stand-ins for the store assets the game uses (not the real ones), small working replacements with
// only the members the game calls: iTween's MoveTo, the camera shaker, the page-curl Book, and the
// circular list's controller and boxes.
using System.Collections;
using UnityEngine;

/// <summary>Moves its object in a straight line to the target over the given time; a new move replaces the old one.</summary>
public class iTween : MonoBehaviour
{
    Vector3 from, to;
    bool isLocal;
    float duration, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) => Move(target, position, time, false);

    /// <summary>Takes "position", "time" and "isLocal" (default false).</summary>
    public static void MoveTo(GameObject target, Hashtable args) =>
        Move(target, (Vector3)args["position"], System.Convert.ToSingle(args["time"] ?? 1f), args["isLocal"] is bool l && l);

    static void Move(GameObject target, Vector3 position, float time, bool local)
    {
        var tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.isLocal = local;
        tween.from = local ? target.transform.localPosition : target.transform.position;
        tween.to = position;
        tween.duration = time;
        tween.elapsed = 0;
        tween.enabled = true;
        if (time <= 0) tween.Apply(1f);
    }

    void Apply(float t)
    {
        var p = Vector3.Lerp(from, to, t);
        if (isLocal) transform.localPosition = p; else transform.position = p;
        if (t >= 1f) enabled = false;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        Apply(duration <= 0 ? 1f : elapsed / duration);
    }
}

namespace EZCameraShake
{
    /// <summary>Shakes its camera by random offsets that grow over fadeIn and die away over fadeOut, then puts it back.</summary>
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
        Vector3 rest;
        float magnitude, fadeIn, fadeOut, elapsed;
        bool shaking;

        void Awake() { Instance = this; }

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            if (!shaking) rest = transform.localPosition;
            this.magnitude = magnitude;
            fadeIn = fadeInTime;
            fadeOut = fadeOutTime;
            elapsed = 0;
            shaking = true;
        }

        void Update()
        {
            if (!shaking) return;
            elapsed += Time.deltaTime;
            if (elapsed >= fadeIn + fadeOut)
            {
                transform.localPosition = rest;
                shaking = false;
                return;
            }
            float strength = elapsed < fadeIn ? elapsed / fadeIn : 1f - (elapsed - fadeIn) / fadeOut;
            transform.localPosition = rest + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * magnitude * strength;
        }
    }
}

/// <summary>The page-curl book: the page it is open at.</summary>
public class Book : MonoBehaviour
{
    public int currentPage;
}

/// <summary>The circular list's controller: whether input is touch, and whether the list is sliding.</summary>
public class ListPositionCtrl : MonoBehaviour
{
    public static ListPositionCtrl Instance;
    public bool _isTouchingDevice;
    public bool inSliding;

    void Awake() { Instance = this; }
}

/// <summary>
/// One box of the circular list; its gem count is the content that the list's bank (the game's
/// ListBank, linked in the scene) gives for its id. Dragging a box slides the list.
/// </summary>
public class ListBox : MonoBehaviour, UnityEngine.EventSystems.IDragHandler
{
    public int listBoxID;
    public int _gemcount;
    public MonoBehaviour listBank;

    void Start()
    {
        var content = listBank.GetType().GetMethod("getListContent").Invoke(listBank, new object[] { listBoxID });
        _gemcount = int.Parse((string)content);
    }

    public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData) => ListPositionCtrl.Instance.inSliding = true;
}
