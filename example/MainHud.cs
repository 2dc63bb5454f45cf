// The "Main" scene's dfGUI: the pause button, the pause panel with its settings, the confirm panels, the quit-battle panel (Escape),
// game over (rebirth offers, statistics), the shop and the no-money panel, and the tutorial objects ActiveTutorial decides on.
using System.Linq;
using System.Reflection;
using UnityEngine;
using static SceneKit;

public static partial class MainScene
{
    static void Hud(GameObject ui, Main main, CellMaster cm, CameraShaking shake, GameObject back, Transform fg, Transform light)
    {
        pause_click pause = shake.pauseButton = Press<pause_click>("pause", ui, p => p.main = main);
        dfPanel skills = SkillBar(ui, main);

        // The shop as the Start scene builds it, one panel deeper (Main.overShop fills pnShop's "shop_panel"); its no-money panel serves rebirth too.
        dfPanel shop = StartScene.Shop(ui, null);
        dfPanel shopPanel = Ui<dfPanel>("shop_panel", shop);
        shop.transform.Find("Panel 1").SetParent(shopPanel.transform, false);
        main.pnShop = shop;
        main.coin = shopPanel.transform.Find("Panel 1/coin").GetComponent<dfLabel>();
        main.coin2 = shopPanel.transform.Find("Panel 1/coin2").GetComponent<dfLabel>();
        main.nomoneypanel = ui.transform.Find("nomoney").GetComponent<dfPanel>();

        // Pause: the panel's background closes it (SettingPanel2.OnClick); clicks on its buttons stop at the frame.
        dfPanel setting = Ui<dfPanel>("pnSetting2", ui, false);
        dfPanel frame = Ui<dfPanel>("frame", setting);
        Add<FlickerTest>(frame);
        dfPanel restartConfirm = Ui<dfPanel>("pnRestartConfirm", ui, false), quitConfirm = Ui<dfPanel>("pnQuitConfirm", ui, false);
        Press<resume_click>("resume", frame, r => r.main = main);
        Press<restart_game_click2>("restart", frame, r => r.confirm = restartConfirm);
        Press<quit_game_click2>("quit", frame, q => q.confirm = quitConfirm);
        dfButton sound = Ui<dfButton>("sound", frame), music = Ui<dfButton>("music", frame);
        dfCheckbox tutorial = Ui<dfCheckbox>("tutorial", frame);
        Add<tutorial_check_click>(tutorial, t => { t.check = tutorial; t.clip = Audio(tutorial, "check"); });
        SettingPanel2 panel = Add<SettingPanel2>(setting, s => { s.music = music; s.effect = sound; s.tutorial = tutorial; s.main = main; });
        sound.Click += (c, e) => { main.settingSound(); panel.initButtonState(); };
        music.Click += (c, e) => { main.settingMusic(); panel.initButtonState(); };
        main.pnSetting2 = setting;
        Press<restart_confirm_click>("ok", restartConfirm, r => { r.confirm = restartConfirm; r.setting = setting; r.main = main; });
        Press<close_click>("cancel", restartConfirm, c => { c.main = main; c.toBeClosed = restartConfirm; });
        Press<quit_confirm_click>("ok", quitConfirm, q => q.main = main);
        Press<close_click>("cancel", quitConfirm, c => { c.main = main; c.toBeClosed = quitConfirm; });

        // Escape: the quit-battle panel over a frozen game; close goes back to play.
        dfPanel quitBattle = Ui<dfPanel>("pnQuitBattle", ui, false);
        Press<quit_confirm_click>("quit_battle", quitBattle, q => q.main = main);
        close_click close = Press<close_click>("close", quitBattle, c => { c.main = main; c.toBeClosed = quitBattle; });

        // Game over: the rebirth offer (with or without an ad) or straight to the statistics.
        dfPanel rebirth = Ui<dfPanel>("pnRebirth", ui, false), statistic = Ui<dfPanel>("pnStatistic", ui, false);
        dfTweenGroup toStatistic = Group(rebirth, (rebirth, false), (statistic, true));
        main.withAd = Offer("rebirth_with_ad", rebirth, main, toStatistic);
        main.withoutAd = Offer("rebirth_without_ad", rebirth, main, toStatistic);
        Add<rebirthPanelScript>(rebirth, r => { r.withAdPanel = main.withAd; r.withoutAdPanel = main.withoutAd; });
        main.pnOverShow = Group(ui, (rebirth, true));
        main.straight_to_statistic = Group(ui, (statistic, true));
        main.pnOverHideForRebirth = Group(ui, (rebirth, false));
        main.pnOverHide = Group(ui, (statistic, false));
        main.coinTween = Add<dfTweenGroup>(ui);
        main.guiScore = Ui<dfTextbox>("score", statistic); main.guiCombo = Ui<dfTextbox>("combo", statistic);
        main.guiHighScore = Ui<dfTextbox>("high_score", statistic); main.guiHighCombo = Ui<dfTextbox>("high_combo", statistic);
        main.guiPlayedTime = Ui<dfTextbox>("time", statistic); main.guiGold = Ui<dfTextbox>("gold", statistic);
        main.guiDefeatReasonClickError = Ui<dfTextbox>("wrong_color", statistic, true, "wrong colour");
        main.guiDefeatReasonOutCount = Ui<dfTextbox>("too_many", statistic, true, "too many blocks");
        main.guiDefeatReasonOutCountNum = Ui<dfTextbox>("too_many_count", statistic);
        main.guiDefeatReasonWaterDrop = Ui<dfTextbox>("water", statistic, true, "the water reached the fish");
        main.diedReason1 = Ui<dfPanel>("died_too_many", statistic);
        main.blockCount = Ui<dfLabel>("count", main.diedReason1);
        main.diedReason2 = Ui<dfPanel>("died_wrong_color", statistic);
        main.diedReason3 = Ui<dfPanel>("died_water", statistic);
        // (a binding's call comes within a frame, so that the scene it loads replaces this one at the frame's end)
        Ui<dfButton>("restart", statistic).Click += (c, e) => main.overRestart();
        Ui<dfButton>("shop", statistic).Click += (c, e) => main.overShop();
        Press<quit_game_click>("quit", statistic, q => q.main = main);

        // The tutorial objects, found by name and tag; ActiveTutorial turns TutorialMaster on for the first run.
        GameObject tut = Obj("tutorials", null, true, "tutorials");
        BoxCollider2D bg = Box(Obj("tutorialBG", tut), new Vector2(20, 40));
        bg.transform.localPosition = new Vector3(0, 0, -4);
        bg.enabled = false;
        Tutorial(tut, ui, cm, bg, tutorial, pause, skills);
        close.activeTutorial = Add<ActiveTutorial>(tut, a =>
        {
            a.cellMaster = cm; a.mainClass = main; a.quitBattle = quitBattle; a.bc2d = bg;
            a.FGTransform = fg; a.lightTransform = light; a.backTransform = back.transform;
        });
    }

    // The skill buttons (green, blue, yellow) with their counts, and the model that shares their cooldowns.
    static dfPanel SkillBar(GameObject ui, Main main)
    {
        dfPanel bar = Ui<dfPanel>("skills", ui);
        SkillCastModel model = Add<SkillCastModel>(bar, m => { m.main = main; m.group = Add<dfTweenGroup>(bar); });
        Skill<SkillScript_Green>(bar, "green", model); Skill<SkillScript_Blue>(bar, "blue", model); Skill<SkillScript_Yellow>(bar, "yellow", model);
        return bar;
    }

    static void Skill<T>(dfPanel bar, string colour, SkillCastModel model) where T : Skills
    {
        dfSprite icon = Ui<dfSprite>(colour, bar);
        icon.SpriteName = "skill_" + colour;
        // The script sits beside the icon, which passes it the press, move and release (not the click: its OnClick path would spend a second skill).
        T s = Add<T>(Obj(colour + "_skill", icon));
        Add<PressBinding>(icon, b => b.Target = s.gameObject);
        foreach (string f in new[] { "group", "tween_in", "tween_out" }) typeof(T).GetField(f).SetValue(s, Add<dfTweenGroup>(icon));
        typeof(T).GetField(colour).SetValue(s, icon);
        typeof(T).GetField("count").SetValue(s, Ui<dfLabel>("count", icon));
        typeof(T).GetField("model").SetValue(s, model);
        typeof(SkillCastModel).GetField(colour).SetValue(model, icon);
        typeof(SkillCastModel).GetField(colour + "_skill").SetValue(model, s);
        typeof(SkillCastModel).GetField(colour + "_cd_over").SetValue(model, Add<dfTweenGroup>(icon));
    }

    // A control's mouse events bound to the handlers on another object, as a dfGUI event binding does: press, move and release.
    public class PressBinding : MonoBehaviour
    {
        public GameObject Target;
        void OnMouseDown(dfControl c, dfMouseEventArgs e) { ReflectionExtensions.Signal(Target, "OnMouseDown", c, e); }
        void OnMouseMove(dfControl c, dfMouseEventArgs e) { ReflectionExtensions.Signal(Target, "OnMouseMove", c, e); }
        void OnMouseUp(dfControl c, dfMouseEventArgs e) { ReflectionExtensions.Signal(Target, "OnMouseUp", c, e); }
    }

    // A rebirth offer: its price (coin/value), rebirth, and two ways on to the statistics.
    static dfPanel Offer(string name, dfPanel parent, Main main, dfTweenGroup toStatistic)
    {
        dfPanel p = Ui<dfPanel>(name, parent, false);
        Ui<dfLabel>("value", Ui<dfPanel>("coin", p), true, "0");
        Press<rebirth_click>("rebirth", p, r => r.main = main);
        Press<ToStatistic>("give_up", p, t => t.rebirthToStatistic = toStatistic);
        Add<ToStatistic2>(Ui<dfButton>("close", p), t => t.rebirthToStatistic = toStatistic);
        return p;
    }

    // The first-run tutorial: three texts that come and go (each group's third tween hides its text), the boxes and the arrow,
    // the finger that follows the first cells (CellPoss), and what it hides and locks meanwhile.
    static void Tutorial(GameObject tut, GameObject ui, CellMaster cm, BoxCollider2D bg, dfCheckbox check, pause_click pause, dfPanel skills)
    {
        Audio(tut, "tutorial");
        GameObject fingers = Obj("Fingers", tut, false);
        GameObject finger = Obj("tutorialFinger", fingers);
        Add<Animator>(finger);
        dfLabel[] texts = new[] { "tutorial_above", "tutorial_under", "tutorial_under2" }.Select(n => Ui<dfLabel>(n, ui, false)).ToArray();
        dfTweenGroup[] groups = texts.Select(l => Group(l, (l, true), (l, true), (l, false))).ToArray();
        Add<TutorialMaster>(tut, t =>
        {
            t.cellMaster = cm; t.bc2d = bg; t.dfcb = check; t.pck = pause;
            t.objectsArray = new[] { pause.gameObject, skills.gameObject };
            t.dfg = skills.GetComponent<dfTweenGroup>();
            t.spriteRendererLittleBox = Add<SpriteRenderer>(Obj("littleBox", tut), r => r.enabled = false);
            t.spriteRendererBiggerBox = Add<SpriteRenderer>(Obj("biggerBox", tut), r => r.enabled = false);
            t.tutorialArrow = Obj("tutorialArrow", tut, false);
            t.tutorialTextAbove = texts[0]; t.tutorialTextUnder = texts[1]; t.tutorialTextAnotherUnder = texts[2];
            t.tutorialTextAboveTfG = groups[0]; t.tutorialTextUnderTfG = groups[1]; t.tutorialTextAnotherUnderTfG = groups[2];
            t.fingerTransform = fingers.transform;
            t.tutorialFingerSpirte = Add<SpriteRenderer>(Obj("tutorial_finger_1", finger));
        });
    }
}
