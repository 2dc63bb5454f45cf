/*
 * Pages a three-step tutorial using one static page index shared by every instance, such as the
 * left and right buttons. nextsteps and previousStep tween the "Scroll Panel" 934 units per page
 * and are ignored while that tween plays. Update shows or hides the arrows, pulses the right arrow
 * on the first page, reveals the start button on the last page and checks the matching index icon.
 */
using UnityEngine;

public class nextStep : MonoBehaviour
{
    dfTweenVector2 dftv;
    dfCheckbox dfcb, dfcb1, dfcb2;
    dfCheckbox[] dfcbArray;
    /// <summary>
    /// Static, so the page survives scene reloads until resetCountValue sets it back to 0.
    /// </summary>
    static int countValue = 0;
    dfButton dfb;
    void Start()
    {
        // Expects the grandparent to hold "start_btn", "Scroll Panel" and an "index_panel" with
        // three icons; a missing child fails here.
        dfb = transform.parent.parent.transform.FindChild("start_btn").GetComponent<dfButton>();
        dfcb = transform.parent.parent.transform.FindChild("index_panel").transform.FindChild("tutorial_index_icon_1").GetComponent<dfCheckbox>();
        dfcb1 = transform.parent.parent.transform.FindChild("index_panel").transform.FindChild("tutorial_index_icon_2").GetComponent<dfCheckbox>();
        dfcb2 = transform.parent.parent.transform.FindChild("index_panel").transform.FindChild("tutorial_index_icon_3").GetComponent<dfCheckbox>();
        dftv = transform.parent.parent.transform.FindChild("Scroll Panel").GetComponent<dfTweenVector2>();
        dfcbArray = new dfCheckbox[] { dfcb, dfcb1, dfcb2 };
    }

    void Update()
    {
        if (gameObject.name == "leftButton")
        {
            if (countValue == 0)
            {
                GetComponent<dfButton>().IsVisible = false;
            }
            else
            {
                GetComponent<dfButton>().IsVisible = true;
            }
        }
        if (gameObject.name == "rightButton")
        {
            // The right arrow pulses on page 0, stops pulsing on page 1 and is hidden on page 2.
            if (countValue == 0)
            {
                if (!GetComponent<dfTweenVector2>().IsPlaying)
                {
                    GetComponent<dfTweenVector2>().Play();
                }
                GetComponent<dfButton>().IsVisible = true;
            }
            else if (countValue == 1)
            {
                GetComponent<dfTweenVector2>().Stop();
                GetComponent<dfButton>().IsVisible = true;
            }
            else
            {
                GetComponent<dfButton>().IsVisible = false;
            }
        }

        // Nothing here hides the start button again, so it stays visible after leaving page 2.
        if (countValue == 2)
        {
            dfb.IsVisible = true;
        }

        for (int i = 0; i < dfcbArray.Length; i++)
        {
            if (i == countValue)
            {
                dfcbArray[i].IsChecked = true;
            }
            else
            {
                dfcbArray[i].IsChecked = false;
            }
        }
    }

    public void nextsteps()
    {
        if (dftv.IsPlaying)
        {
            return;
        }
        // From page 1 the tween runs from (934, 0) to (1868, 0); on page 2 the clamp keeps both
        // ends at 1868, so the tween plays without moving.
        dftv.StartValue = new Vector2(countValue * 934, 0);
        countValue++;
        countValue = Mathf.Clamp(countValue, 0, 2);
        dftv.EndValue = new Vector2(countValue * 934, 0);
        dftv.Play();
    }
    public void previousStep()
    {
        if (dftv.IsPlaying)
        {
            return;
        }
        dftv.StartValue = new Vector2(countValue * 934, 0);
        countValue--;
        // Clamped at 0, so on the first page the start and end values match.
        countValue = Mathf.Clamp(countValue, 0, 2);
        dftv.EndValue = new Vector2(countValue * 934, 0);
        dftv.Play();

    }

    public static void resetCountValue()
    {
        countValue = 0;
    }
}
