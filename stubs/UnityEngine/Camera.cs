// Stand-in for the Unity engine's Camera and Screen: the cameras and the screen/world mapping (nothing is drawn).
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed, writable fields here (640 by 1136 unless set); in Unity they are read-only and
        /// report the actual display.
        /// </summary>
        public static int width = 640, height = 1136;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f, fieldOfView = 60f, depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        float aspectValue = -1f;

        public float aspect { get { return aspectValue > 0 ? aspectValue : (float)Screen.width / Screen.height; } set { aspectValue = value; } }
        /// <summary>
        /// The full screen, ignoring any viewport; Unity returns the size of the camera's own pixel
        /// rectangle.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // The enabled cameras on active objects, oldest first.
        public static Camera[] allCameras
        {
            get
            {
                return EngineLoop.SceneObjects().SelectMany(g => g.GetComponents<Camera>())
                    .Where(c => c.enabled && c.gameObject.activeInHierarchy).OrderBy(c => c.id).ToArray();
            }
        }
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public static Camera mainCamera { get { return main; } }

        // Half the view's height at distance d in front of the camera.
        float HalfHeight(float d) { return orthographic ? orthographicSize : d * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            Transform t = transform;
            return t.position + t.right * ((p.x / Screen.width - 0.5f) * 2f * h * aspect) + t.up * ((p.y / Screen.height - 0.5f) * 2f * h) + t.forward * p.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Transform t = transform;
            Vector3 v = Quaternion.Inverse(t.rotation) * (w - t.position);
            float h = HalfHeight(v.z);
            return new Vector3((v.x / (2f * h * aspect) + 0.5f) * Screen.width, (v.y / (2f * h) + 0.5f) * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
            Vector3 o = transform.position;
            return new Ray(o, ScreenToWorldPoint(new Vector3(p.x, p.y, 1f)) - o);
        }
    }
}
