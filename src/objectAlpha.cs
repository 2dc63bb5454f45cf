/*
 * Shows a loading animation after ButtonMethd.hideObject enables it. Start picks a random block
 * prefab, sets the text color from its name and builds a row of seven blocks. It also turns on one
 * of three sprites at random. Update plays a fading wave through the row from an animation curve
 * and picks a new loading line when the wave reaches the last block. getString reads the lines
 * from the shop text JSON, and OnGUI draws the line with a font size scaled to screen width.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class objectAlpha : MonoBehaviour
{
    public AnimationCurve anim;
    string str;
    Color[] colorArray = { new Color(0.17254902f, 0.7137255f, 0.8745098f), 
    new Color(0.3882353f, 0.7019608f, 0.09803922f),
    new Color(0.8039216f, 0.58431375f, 0.09411765f),
    new Color(0.85490197f, 0.1764706f, 0.33333334f)};

    Block[] gameObjectsArray;
    public SpriteRenderer[] spriteArray;
    List<Block> listObjec;
    int fullCount, indexColor;
    int indexStringArray, indexSpriteArray;

    float changeColorTime;
    float nextTime = 0.05f;
    float mwidth;
    float startMoveTime;

    Color mfontsColor;
    public GUIStyle guiStyle;

    bool bl = false;
    static Dictionary<string, int> jt;
    void Start()
    {
        startMoveTime = Time.time;
        gameObjectsArray = Resources.LoadAll<Block>("resource");
        // Same 8.5% of visible width used by Block for its own scale, so the seven blocks sit edge
        // to edge.
        mwidth = Camera.main.orthographicSize * 2 * Screen.width / Screen.height * 0.085f;
        indexColor = UnityEngine.Random.Range(0, gameObjectsArray.Length);
        changeColor();
        str = getString();
        listObjec = new List<Block>();
        for (int i = 0; i < 7; i++)
        {
            listObjec.Add(Instantiate(gameObjectsArray[indexColor]) as Block);
            listObjec[i].transform.position =
                new Vector3((i - 3) * mwidth, -1, 0);
        }

        // Range(0, 3) yields 0, 1 or 2; the others keep whatever enabled state they already have.
        indexSpriteArray = UnityEngine.Random.Range(0, 3);
        for(int i = 0; i < 3; i++)
        {
            if(i == indexSpriteArray)
            {
                spriteArray[i].enabled = true;
            }
        }

    }

    void Update()
    {
        for (int i = 0; i < listObjec.Count; i++)
        {
            // Each block reads the curve 0.05 later in input, which is 0.25 s later in real time
            // at the 0.2 time scale.
            float change = anim.Evaluate((Time.time - startMoveTime) * 0.2f - i * 0.05f);
            // Alpha stays between 0.1 and 1.
            change = Mathf.Clamp(change, 0.1f, 1);
            Color colorTemp = listObjec[i].GetComponent<SpriteRenderer>().color;
            colorTemp.a = change;
            listObjec[i].GetComponent<SpriteRenderer>().color = colorTemp;
        }


        if (Time.time > changeColorTime)
        {
            // Index 6 is the last block of the seven, so the text changes when the wave reaches
            // the end.
            if (listObjec[6].GetComponent<SpriteRenderer>().color.a >= 0.95f)
            {
                // While the last block stays at or above 0.95, a new line is chosen every 0.05 s.
                changeColorTime = Time.time + nextTime;
                bl = true;
            }
        }

        if (bl)
        {
            fullCount++;
            str = getString();
            bl = false;
        }
    }

    void OnGUI()
    {
        guiStyle.fontSize = 20;
        GUI.color = mfontsColor;
        // Font size is 20 only at 308 pixels wide; otherwise 18 * width / 308, so 616 gives 36.
        if(Screen.width != 308)
        {
            guiStyle.fontSize = (int)(18 * Screen.width / 308f);
        }
        Vector2 size = guiStyle.CalcSize(new GUIContent(str));
        GUI.Label(new Rect(Screen.width * 0.5f - size.x * 0.5f,
            Screen.height * 0.6f + mwidth * 2 + size.y, size.x, size.y),
            str, guiStyle);
    }

    private string getString()
    {
        // Each step must be present, and "loading" must be an array, for a random line to be used;
        // any failed step returns the built-in text.
        JSONObject js = DownloadShopData.ShopTextJson.GetField("fish");
        if(js != null)
        {
            JSONObject js1 = js.GetField("loading");
            if(js1 != null)
            {
                if(js1.type == JSONObject.Type.ARRAY)
                {
                JSONObject js2 = js1.list[UnityEngine.Random.Range(0, js1.list.Count)];
                return js2.str;
                }
            }
        }
        return "正在把吵架的嘟嘟兄弟分开";
    }

    void changeColor()
    {
        // Names other than these four leave the text color unchanged.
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
