// The "Main" scene's tutorial pages (StartTimer.tutorial): three pages that StartTimer shows instead of its countdown while the
// tutorial is on; the arrows page through them (nextStep), the start button of the last page hides them and starts the countdown.
using System.Linq;
using UnityEngine;
using static SceneKit;

public static partial class MainScene
{
    static dfPanel Pages(GameObject ui, StartTimer timer)
    {
        dfPanel pages = Ui<dfPanel>("tutorial_pages", ui, false);
        dfScrollPanel scroll = Ui<dfScrollPanel>("Scroll Panel", pages);
        Tween<dfTweenVector2>(scroll, "", scroll, "ScrollPosition", 0.3f);
        dfPanel dots = Ui<dfPanel>("index_panel", pages);
        foreach (int i in Enumerable.Range(1, 3)) Ui<dfCheckbox>("tutorial_index_icon_" + i, dots);
        // The arrows, one level below the pages (nextStep looks up from transform.parent.parent), bound as the scene bound them.
        dfPanel arrows = Ui<dfPanel>("arrows", pages);
        dfButton left = Ui<dfButton>("leftButton", arrows), right = Ui<dfButton>("rightButton", arrows);
        Tween<dfTweenVector2>(right, "hint");
        nextStep back = Add<nextStep>(left), next = Add<nextStep>(right);
        left.Click += (c, e) => back.previousStep();
        right.Click += (c, e) => next.nextsteps();
        Press<startGameFromTutorial>("start_btn", pages, s => { s.tutorial = pages; s.timer = timer; s.nextStep = next; }, false);
        return pages;
    }
}
