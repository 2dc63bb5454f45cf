/*
 * Ties a dfCheckbox to the "tutorial" PlayerPrefs integer: 0 loads as unchecked and any other
 * value as checked. Update writes 1 or 0 back on every frame.
 */
using UnityEngine;

public class gameCourse : MonoBehaviour
{
    dfCheckbox dfcb;
    int showCourse;
    void Start()
    {
        dfcb = GetComponent<dfCheckbox>();
        showCourse = PlayerPrefs.GetInt("tutorial");
        if (showCourse == 0)
        {
            dfcb.IsChecked = false;
        }
        else
        {
            dfcb.IsChecked = true;
        }
    }

    void Update()
    {
        if (dfcb.IsChecked)
        {
            PlayerPrefs.SetInt("tutorial", 1);
        }
        else
        {
            PlayerPrefs.SetInt("tutorial", 0);
        }
    }
}
