// Stand-in for the 2D Toolkit plug-in's sprites, text meshes, sprite animator and camera: they hold their values.
using UnityEngine;

/// <summary>
/// Holders of 2D Toolkit values only: SetSprite just stores the id, and nothing is drawn, rebuilt
/// or animated, unlike the plug-in.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public int spriteId;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int SortingOrder;

    public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) { Collection = newCollection; spriteId = newSpriteId; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(50f, 50f);
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public bool Playing;
    public void Play() { Playing = true; }
}

[System.Serializable]
public class tk2dCameraSettings
{
    public float orthographicSize = 10f;
    public float orthographicPixelsPerMeter = 100f;
}

public class tk2dCamera : MonoBehaviour
{
    public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();
    public float ZoomFactor = 1f;
}
