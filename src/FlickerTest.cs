using UnityEngine;

public class FlickerTest : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        mouseEvent.Use();
    }
}
