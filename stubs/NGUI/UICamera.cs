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

    // Host API: a touch down and up on go without movement.
    public static void Tap(GameObject go)
    {
        BeginTouch();
        Notify(go, "OnPress", true);
        Notify(go, "OnClick", null);
        Notify(go, "OnPress", false);
    }

    // Host API: a touch on go that moves dx screen pixels sideways in a few steps, starting at the screen centre.
    public static void Drag(GameObject go, float dx)
    {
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
