// Stand-in for the NGUI toolkit's UICamera (not the real library): holds the UI camera and the last touch, and delivers the host's taps and drags as NGUI messages.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    const int DragSteps = 5;

    static Camera mCurrentCamera;
    public static Vector2 lastTouchPosition = Vector2.zero;

    public static Camera currentCamera
    {
        get
        {
            if (mCurrentCamera == null) mCurrentCamera = Object.FindObjectOfType<Camera>();
            return mCurrentCamera;
        }
        set { mCurrentCamera = value; }
    }

    void Awake()
    {
        currentCamera = GetComponent<Camera>();
    }

    // Host API: a touch down and up where go is on the screen, without movement. Like NGUI's touch ray it
    // reaches the front-most collider there, which may be one that covers go.
    public static void Tap(GameObject go)
    {
        go = Hit(go);
        BeginTouch();
        Notify(go, "OnPress", true);
        Notify(go, "OnClick", null);
        Notify(go, "OnPress", false);
    }

    // Host API: a touch where go is (reaching the front-most collider there, as in Tap) that moves dx screen pixels sideways in a few steps, starting at the screen centre.
    public static void Drag(GameObject go, float dx)
    {
        go = Hit(go);
        BeginTouch();
        Notify(go, "OnPress", true);
        var step = new Vector2(dx / DragSteps, 0f);
        for (int i = 0; i < DragSteps; ++i)
        {
            lastTouchPosition = lastTouchPosition + step;
            Notify(go, "OnDrag", step);
        }
        Notify(go, "OnPress", false);
    }

    // Front-most among the drawn ones: the UI camera with the greatest depth first, then the panel, then the collider's widget
    // with the greatest depth, then the one last in hierarchy order. Colliders of other UI roots are
    // compared on the screen.
    public static GameObject Hit(GameObject go)
    {
        var own = CameraOf(go);
        if (own == null) return go;
        Vector3 point = own.WorldToScreenPoint(go.transform.position);
        GameObject best = null;
        float bestCamera = 0f, bestDepth = 0f;
        foreach (var ui in Object.FindObjectsOfType<UICamera>())
        {
            var camera = ui.GetComponent<Camera>();
            if (camera == null || ui.transform.parent == null) continue;
            float pixels = Screen.height / (2f * camera.orthographicSize);
            foreach (var c in ui.transform.parent.GetComponentsInChildren<BoxCollider>())
            {
                if (!c.enabled || !Visible(c.gameObject)) continue;
                var t = c.transform;
                Vector3 center = camera.WorldToScreenPoint(t.TransformPoint(c.center));
                Vector3 size = Vector3.Scale(c.size, t.lossyScale) * pixels;
                if (Mathf.Abs(point.x - center.x) > Mathf.Abs(size.x) / 2f || Mathf.Abs(point.y - center.y) > Mathf.Abs(size.y) / 2f) continue;
                var widget = c.GetComponent<UIWidget>();
                var panel = NGUITools.FindInParents<UIPanel>(c.gameObject);
                float depth = (panel != null ? panel.depth * 10000f : 0f) + (widget != null ? widget.depth : 0f);
                if (best == null || camera.depth > bestCamera || (camera.depth == bestCamera && depth >= bestDepth))
                {
                    best = c.gameObject;
                    bestCamera = camera.depth;
                    bestDepth = depth;
                }
            }
        }
        return best ?? go;
    }

    // The touch ray passes through widgets that are (nearly) transparent: the collider's own widget, or else the nearest rect above it.
    public static bool Visible(GameObject go)
    {
        var rect = NGUITools.FindInParents<UIRect>(go);
        return rect == null || rect.finalAlpha > 0.001f;
    }

    static Camera CameraOf(GameObject go)
    {
        var root = NGUITools.FindInParents<UIRoot>(go);
        var ui = root != null ? root.GetComponentInChildren<UICamera>() : null;
        return ui != null ? ui.GetComponent<Camera>() : null;
    }

    static void BeginTouch()
    {
        var ui = Object.FindObjectOfType<UICamera>();
        if (ui != null && ui.GetComponent<Camera>() != null) currentCamera = ui.GetComponent<Camera>();
        lastTouchPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }
}
