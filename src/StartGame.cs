/*
 * Loads the "Main" scene through MyLoading when startGame is called.
 */
using UnityEngine;

public class StartGame : MonoBehaviour
{

    public void startGame()
    {
        MyLoading.toNextScene("Main");
    }
}
