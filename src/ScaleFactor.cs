/*
 * Drives a loading bar: Awake anchors it at the left edge of a span derived from the tk2d camera.
 * While linking is set, Update grows scaleFactor and applies it as the x scale, and OnGUI draws
 * two centered labels. fishMove and scaleScript read tempLength and scaleFactor to place and size
 * their objects.
 */
using UnityEngine;

public class ScaleFactor : MonoBehaviour
{

    string str1, str2;
    public float scaleFactor;
    public GUIStyle guiStyle1, guistyle2;
    public float tempLength;
    tk2dCamera tk2dcamera;
    public bool linking;
    void Awake()
    {
        tk2dcamera = GameObject.FindWithTag("MainCamera").GetComponent<tk2dCamera>();
        // tempLength is 60% of half the visible width; size 5 at 16:9 gives 5 * 1.78 * 0.6, about
        // 5.33.
        tempLength = tk2dcamera.CameraSettings.orthographicSize * Screen.width / Screen.height * 0.6f;
        transform.position = new Vector3(-tempLength, transform.position.y, 0f);
        str1 = "正在更新数据,请稍后...";
        str2 = "嘟嘟兄弟经常吵架,每次出门都分道扬镳";
    }
    // Update is called once per frame
    void Update()
    {
        if (linking)
        {
            // At 0.1 per second the bar goes from 0 to full in 10 seconds; the clamp below holds
            // it in 0 to 1.
            scaleFactor += Time.deltaTime * 0.1f;
        }
        scaleFactor = Mathf.Clamp(scaleFactor, 0f, 1f);
        // Scale and the child renderer are applied only once Time.time passes 0.001 s.
        if (Time.time > 0.001f)
        {
            transform.localScale = new Vector3(scaleFactor, 1, 1f);
            transform.GetChild(0).GetComponent<Renderer>().enabled = true;
        }
    }

    void OnGUI()
    {
        Vector2 vec1 = guiStyle1.CalcSize(new GUIContent(str1));
        Vector2 vec2 = guistyle2.CalcSize(new GUIContent(str2));
        if (linking)
        {
            // Each label is centered horizontally; the first sits one text height below 49% of
            // screen height, the second below 70%.
            GUI.Label(new Rect(Screen.width * 0.5f - vec1.x * 0.5f, Screen.height * 0.49f + vec1.y, vec1.x, vec1.y), str1, guiStyle1);
            GUI.Label(new Rect(Screen.width * 0.5f - vec2.x * 0.5f, Screen.height * 0.7f + vec2.y, vec2.x, vec2.y), str2, guistyle2);
        }
    }

}
