/*
 * Shows a loading animation of seven block sprites in a row with a highlight sweeping across them.
 * Each pass ends by swapping the row for the next prefab loaded from "resource". Update derives
 * the highlighted index from time, fades the others by distance and rebuilds the row after the
 * highlight reaches the last block. changeColor maps the current prefab's name to a text color
 * that OnGUI uses for a fixed label.
 */
using UnityEngine;
using System.Collections.Generic;

public class animator : MonoBehaviour
{
    public AnimationCurve anim;
    string str;
    Color[] colorArray = { new Color(0.18f, 0.73f, 0.87f),
    Color.green,Color.yellow,new Color(0.9f,0.22f,0.38f)};
    public Block[] gameObjectsArray;
    List<Block> listObjec;
    int fullCount, indexColor;
    int indexListObjec;

    float startTime;
    float nextTime = 0.3f;
    float mwidth;
    Color mfontsColor;
    public GUIStyle guiStyle;
    tk2dCamera tk2dcamera;
    bool bl = false;
    static Dictionary<string, int> js;
    void Start()
    {
        gameObjectsArray = Resources.LoadAll<Block>("resource");
        tk2dcamera = GameObject.FindWithTag("MainCamera").GetComponent<tk2dCamera>();
        // mwidth is 10% of the visible width; size 5 at 16:9 gives about 1.78 units.
        mwidth = tk2dcamera.CameraSettings.orthographicSize * 2f * Screen.width / Screen.height * 0.1f;
        listObjec = new List<Block>();
        // indexColor is still 0 here, so the first row uses the first loaded prefab; x runs from
        // -3 to +3 times mwidth around the origin.
        for (int i = 0; i < 7; i++)
        {
            listObjec.Add(Instantiate(gameObjectsArray[indexColor]) as Block);
            listObjec[i].transform.position =
                new Vector3((i - 3) * mwidth, 0, 0);
        }
    }

    void Update()
    {
        // The highlight moves one block every 0.3 s; at 1.0 s, 1.0 / 0.3 truncates to 3, modulo 7
        // gives block 3.
        indexListObjec = (int)(Time.time / nextTime);
        indexListObjec = indexListObjec % listObjec.Count;
        indexColor = fullCount % gameObjectsArray.Length;
        changeColor();
        for (int i = 0; i < listObjec.Count; i++)
        {
            int temp = Mathf.Abs(indexListObjec - i);
            // Alpha drops 0.4 per step from the highlight: 1, 0.6, 0.2, and from distance 3 on, 1
            // - 1.2 is clamped up to 0.1.
            float dump = 1f - temp * 0.4f;
            dump = Mathf.Clamp(dump, 0.1f, 1f);
            Color colorTemp = listObjec[i].GetComponent<SpriteRenderer>().color;
            colorTemp.a = dump;
            listObjec[i].GetComponent<SpriteRenderer>().color = colorTemp;
        }
        // The highlight stays on the last block for 0.3 s; pushing startTime 0.6 s ahead lets the
        // swap fire once in that window, and the next visit 2.1 s later passes the check again.
        if (Time.time > startTime && indexListObjec == (listObjec.Count - 1))
        {
            startTime = Time.time + nextTime * 2;
            bl = true;
        }

        // The row is rebuilt from the next prefab; the count of 7 matches the row built in Start,
        // and the old objects vanish at frame end while the list is refilled at once.
        if (bl)
        {
            fullCount++;
            indexColor = fullCount % gameObjectsArray.Length;
            changeColor();
            for (int i = 0; i < 7; i++)
            {
                Destroy(listObjec[i].gameObject);
            }
            listObjec.Clear();
            for (int i = 0; i < 7; i++)
            {
                listObjec.Add(Instantiate(gameObjectsArray[indexColor]) as Block);
                listObjec[i].transform.position =
                    new Vector3((i - 3) * mwidth, 0, 0);
            }
            bl = false;
        }
        str = getString();
    }

    void OnGUI()
    {

        guiStyle.fontSize = 26;
        // Font size is 26, scaled up by mwidth when it exceeds 1; mwidth 1.78 gives 46.
        if (mwidth > 1)
        {
            guiStyle.fontSize = (int)(26 * mwidth);
        }
        
        GUI.color = mfontsColor;
        Vector2 size = guiStyle.CalcSize(new GUIContent(str));
        // GUI y grows downward, so the label sits one text height below the screen's middle.
        GUI.Label(new Rect(Screen.width * 0.5f - size.x * 0.5f,
            Screen.height * 0.5f + 0.5f + size.y, size.x, size.y), str, guiStyle);
    }

    private string getString()
    {
        return "正在把吵架的嘟嘟兄弟分开";
 
    }

    void changeColor()
    {
        // Names other than these four leave the previous text color in place.
        switch (gameObjectsArray[indexColor].name)
        {
            case "b":
                mfontsColor = colorArray[0];
                break;
            case "r":
                mfontsColor = colorArray[3];
                break;
            case "y":
                mfontsColor = colorArray[2];
                break;
            case "g":
                mfontsColor = colorArray[1];
                break;

        }
    }
}
