// Stand-in for the 2D Toolkit plug-in's UI input: tk2dUICamera, tk2dUIItem and the manager that sends their touch messages.
using UnityEngine;

public struct tk2dUITouch
{
    public Vector2 position;
}

// While enabled (and active), touches through the Camera on the same GameObject reach the tk2dUIItems.
public class tk2dUICamera : MonoBehaviour { }

// A touch that hits this object's collider (a Collider2D, or a Collider by its world bounds) sends the named
// methods to sendMessageTarget with this item as the argument: down on press, up and then click on release.
public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";
    public string SendMessageOnUpMethodName = "";
    public string SendMessageOnClickMethodName = "";
    public tk2dUITouch Touch { get; internal set; }

    static tk2dUIItem() { EngineLoop.BeforeUpdate += tk2dUIManager.Poll; }

    internal bool Hit(Vector3 world)
    {
        Collider2D c2 = GetComponent<Collider2D>();
        if (c2 != null && c2.enabled && c2.OverlapPoint(world)) return true;
        Collider c3 = GetComponent<Collider>();
        return c3 != null && c3.enabled && c3.bounds.Contains(world);
    }

    internal void Send(string method)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(method))
            sendMessageTarget.SendMessage(method, this, SendMessageOptions.DontRequireReceiver);
    }
}

// Reads the mouse (left button) each frame before Update; Press/Release do the same for a given screen point.
public static class tk2dUIManager
{
    static tk2dUIItem pressed;

    internal static void Poll()
    {
        if (Input.GetMouseButtonDown(0)) Press(Input.mousePosition);
        if (Input.GetMouseButtonUp(0)) Release(Input.mousePosition);
    }

    public static void Press(Vector2 screen)
    {
        pressed = ItemAt(screen);
        if (pressed == null) return;
        pressed.Touch = new tk2dUITouch { position = screen };
        pressed.Send(pressed.SendMessageOnDownMethodName);
    }

    public static void Release(Vector2 screen)
    {
        tk2dUIItem item = pressed;
        pressed = null;
        if (item == null) return;
        item.Touch = new tk2dUITouch { position = screen };
        item.Send(item.SendMessageOnUpMethodName);
        if (ItemAt(screen) == item) item.Send(item.SendMessageOnClickMethodName);
    }

    // The hit item nearest the camera (smallest z) through every enabled tk2dUICamera.
    static tk2dUIItem ItemAt(Vector2 screen)
    {
        tk2dUIItem best = null;
        foreach (GameObject go in EngineLoop.SceneObjects())
        {
            tk2dUICamera uiCam = go.GetComponent<tk2dUICamera>();
            Camera cam = go.GetComponent<Camera>();
            if (uiCam == null || cam == null || !uiCam.isActiveAndEnabled) continue;
            Vector3 world = cam.ScreenToWorldPoint(screen);
            foreach (GameObject g in EngineLoop.SceneObjects())
                foreach (tk2dUIItem item in g.GetComponents<tk2dUIItem>())
                    if (item.isActiveAndEnabled && item.Hit(world) && (best == null || item.transform.position.z < best.transform.position.z))
                        best = item;
        }
        return best;
    }
}
