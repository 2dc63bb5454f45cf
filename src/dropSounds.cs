using UnityEngine;

public class dropSounds : MonoBehaviour
{
    dropAnimation dropAnima;
	// Use this for initialization
	void Start () {
        dropAnima = GameObject.FindWithTag("drops").GetComponent<dropAnimation>();
	}
	
	// Update is called once per frame
	void Update () {
	}

    private void animatorEvent()
    {
        dropAnima.playSoundWaterDrop();
    }
}
