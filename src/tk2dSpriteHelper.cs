/*
 * Each frame, copies an index from a parent helper when asked, then sets the attached sprite's
 * image from the chosen collection and applies the tint; Awake guarantees a sprite exists first.
 */
using UnityEngine;

/// <summary>
/// Sprite helper.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("2D Toolkit/tk2dSpriteHelper")]
public class tk2dSpriteHelper : MonoBehaviour
{
    tk2dSprite tkS;
    public Color tkColor = Color.white;
    public tk2dSpriteCollectionData[] tkSCD;
    public bool tkSyncToParent;
    /// <summary>
    /// x picks the collection and y the sprite id; both are truncated to int.
    /// </summary>
    public Vector2 tkIndex;
    public int tkIndexOffset;
    int lastSCDSize;
    tk2dSpriteHelper parent;
    void Awake()
    {
        tkS = GetComponent<tk2dSprite>();
        if (tkS == null)
        {
            tkS = gameObject.AddComponent<tk2dSprite>();
        }
    }
    void Update()
    {
        if (tkSyncToParent)
        {
            if (parent == null)
            {
                // The lookup runs once and the result is cached.
                parent = transform.parent.GetComponent<tk2dSpriteHelper>();
            }
            tkIndex = parent.tkIndex;
        }
        if (tkS != null)
        {
            if (tkSCD != null)
            {
                int tkA = (int)tkIndex.x;
                if (tkA >= 0 && tkA < tkSCD.Length && tkSCD[tkA] != null)
                {
                    // For example, index (1, 3.7) with offset 2 shows sprite 5 of collection 1.
                    tkS.SetSprite(tkSCD[tkA], (int)tkIndex.y + tkIndexOffset);
                }
            }
            // The tint applies even when no valid collection is selected.
            tkS.color = tkColor;
        }
    }
}
