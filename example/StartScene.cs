// The "Start" scene, built in code from the game's classes: the loaders, the objects kept across scene loads, the intro and the start menu.
using System.Linq;
using Dalnero.Platform;
using UnityEngine;
using static SceneKit;

public static class StartScene
{
    /// <summary>
    /// Builds the scene from the top down, and the order matters: later steps look up panels by
    /// path, so Shop, Reward, Setting and Ranking are built before the Find calls and Press setters
    /// that read them.
    /// </summary>
    public static void Build()
    {
        // The main camera is made first, so the UI root's camera below becomes the second camera.
        // tk2dCamera goes on the Camera's own object.
        Add<tk2dCamera>(Add<Camera>(Obj("Main Camera", null, true, "MainCamera")));

        // Kept across scene loads (made once per run): the HTTP queue, statistics, ads, skill countdowns, and the object the activity answers.
        GameObject kept = EngineLoop.Asset(Obj("MyDontDestroyObject(prefab)"));
        Add<MyHttpControl>(kept); Add<BackDataControl>(kept); Add<MyADControl>(kept); Add<CountDownControl>(kept);
        // This child of the kept object is named by GameActivity.CallbackObject, the name
        // UnitySendMessage looks up.
        Add<PlatformFunctionCall>(Obj(GameActivity.CallbackObject, kept));
        Add<MyDontDestroyObject>(Obj("MyDontDestroyObject"), d => d.prefab = kept);

        // The dfGUI root and its camera (Camera.allCameras[1]).
        GameObject ui = Obj("UI Root");
        Add<Camera>(ui);
        dfLabel loading = Ui<dfLabel>("loading", ui, true, "Loading...");

        // The menu, shown once the data has loaded (GameJustOpen's needAllDataObject); ShopControl wakes with it.
        dfPanel menu = Ui<dfPanel>("container", ui);
        // SetActive(false) is used rather than IsVisible false, so the object and all its
        // components stay inactive, not just undrawn.
        menu.gameObject.SetActive(false);
        Add<ShopControl>(menu);
        dfLabel gold = Ui<dfLabel>("gold", menu, true, "0");
        GameObject loaders = Obj("GameJustOpen");
        // needAllDataObject gets the menu's GameObject rather than the panel, because the
        // GameObject is what was deactivated.
        Add<GameJustOpen>(loaders, g => g.needAllDataObject = menu.gameObject);
        Add<DownloadShopData>(loaders); Add<MyContinuousLoginControl>(loaders); Add<GameConfigInfo>(loaders); Add<GameVer>(loaders);

        dfPanel mask = Ui<dfPanel>("mask", ui, false);
        dfPanel shop = Shop(ui, gold);
        // These paths match the names Shop gives its panel and labels, so renaming a child there
        // breaks these lookups.
        dfLabel shopCoin = Find<dfLabel>(shop, "Panel 1/coin"), chargeCoin = Find<dfLabel>(shop, "Panel 1/coin2");
        dfPanel reward = Reward(ui);
        dfPanel setting = Setting(ui);
        dfPanel naming = Ui<dfPanel>("pnNaming", ui, false), ranking = Ranking(ui);
        dfTextbox typed = Ui<dfTextbox>("name", naming);
        // Ranking creates "Scroll Panel" and the "odd" and "even" row templates, and the same
        // objects go to both ranking_click2 and RankingClick below.
        dfScrollPanel rows = Find<dfScrollPanel>(ranking, "Scroll Panel");
        dfPanel odd = Find<dfPanel>(ranking, "odd"), even = Find<dfPanel>(ranking, "even");
        Press<ranking_click2>("ok", naming, r => { r.naming = naming; r.ranking = ranking; r.playerName = typed; r.spanel = rows; r.oddPanel = odd; r.evenPanel = even; });
        Press<HideComponent>("close", naming, h => h.component = naming);
        // The mask is a plain panel, not a Press button, so it gets no tweens and no click sound;
        // it holds the five panels it covers.
        Add<mask_click>(mask, m => { m.ranking = ranking; m.setting = setting; m.reward = reward; m.shop = shop; m.naming = naming; });

        Add<StartScript>(ui, s =>
        {
            s.loading = loading;
            // Each tween is added to the UI root's object and set to drive a member of another
            // control: here the loading label's Opacity over 1 second, and below the menu's
            // Opacity.
            s.fadeInfadeOut = Tween<dfTweenFloat>(ui, "fade", loading, "Opacity", 1f);
            s.appear = Add<dfTweenGroup>(ui, g => g.Tweens.Add(Tween<dfTweenFloat>(ui, "appear", menu, "Opacity", 0.5f)));
            s.in_and_out = Tween<dfTweenFloat>(ui, "in_and_out", menu, "Opacity", 0.3f);
            s.playCoin = gold; s.shopCoin = shopCoin; s.chargeCoin = chargeCoin;
            s.reward = Press<RewardClick>("reward", menu, r =>
            {
                r.reward = reward; r.mask = mask;
                // days[0] to days[6] are the buttons day1 to day7 that Reward made, so reward1
                // gets day1 and reward7 gets day7.
                dfButton[] days = Enumerable.Range(1, 7).Select(i => Find<dfButton>(reward, "day" + i)).ToArray();
                r.reward1 = days[0]; r.reward2 = days[1]; r.reward3 = days[2]; r.reward4 = days[3]; r.reward5 = days[4]; r.reward6 = days[5]; r.reward7 = days[6];
                // This tween is added on the reward button's object with no target, so Target
                // stays null and MemberName stays blank; only its name and its 0.5 second length
                // are set.
                r.heartBeat = Tween<dfTweenVector2>(r, "heart_beat", null, "", 0.5f);
            }).GetComponent<dfButton>();
        });
        // There is no setter here, so Press fills each of start_click's public tween, tween group,
        // audio source or clip fields that is still null.
        Press<start_click>("start", menu);
        Press<ShopClick>("shop", menu, c => { c.shop = shop; c.mask = mask; c.coin = shopCoin; c.coin2 = chargeCoin; });
        Press<ToChargeClick>("charge", menu, c => { c.shop = shop; c.mask = mask; c.coin = shopCoin; c.coin2 = chargeCoin; c.drawer = Find<dfPanel>(shop, "Panel 1/drawer_panel"); });
        Press<SettingClick>("setting", menu, c =>
        {
            c.setting = setting; c.mask = mask;
            c.musicSwitch = Find<dfButton>(setting, "music"); c.effectSwitch = Find<dfButton>(setting, "sound"); c.tutorialSwitch = Find<dfButton>(setting, "tutorial");
        });
        Press<RankingClick>("ranking", menu, c => { c.mask = mask; c.ranking = ranking; c.naming = naming; c.spanel = rows; c.oddPanel = odd; c.evenPanel = even; });
        Press<MoreGame>("more", menu);

        // The intro: logo, music, the update windows, water drops (a resource prefab whose clip event plays the drop sound).
        GameObject drops = Obj("dropAnimation", null, true, "drops");
        // With loop set, Audio gives the clip 60 seconds instead of 0.5.
        Audio(drops, "music", true);
        Add<dropAnimation>(drops, d =>
        {
            d.logoSprite = Obj("logo", drops, false);
            Add<SpriteRenderer>(d.logoSprite);
            d.secretLogo = Add<SpriteRenderer>(Obj("secretLogo", drops), r => r.enabled = false);
            d.invisibleObjects = new[] { Obj("water", drops) };
            d.audioClips = new[] { Clip("drop0"), Clip("drop1"), Clip("drop2") };
            // All three popups get the dropAnimation, which each cancel button stores; the
            // force-update window has no cancel button.
            d.quitBattle = Popup(ui, "pnIfQuit", d);
            d.updateWindow = Popup(ui, "pnIfNeedUpdate", d);
            d.forceUpdateWindow = Popup(ui, "pnIfForceUpdate", d);
        });
        // The drop object goes through EngineLoop.Asset and is registered below as the resource
        // dropAnimation/drop. dropPos sits on it, and the animation sits on its child.
        GameObject drop = EngineLoop.Asset(Obj("drop"));
        Add<dropPos>(drop);
        GameObject anim = Obj("dropAnim", drop);
        Add<dropSounds>(anim);
        var clip = new AnimationClip { name = "dropAnim", length = 1f };
        // The event at 0.5 of the clip's 1 second calls animatorEvent on the child object, which
        // is where dropSounds is.
        clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "animatorEvent" });
        Add<Animation>(anim, a => a.AddClip(clip, "dropAnim"));
        Resources.Register("dropAnimation/drop", drop);
    }

    /// <summary>
    /// path is relative to root and separated by slashes, for example "Panel 1/coin", and the
    /// transform found must carry a T.
    /// </summary>
    static T Find<T>(Component root, string path) { return root.transform.Find(path).GetComponent<T>(); }

    // A confirm window: ClickValideButton tells the windows apart by the name three levels above it (window/frame/buttons/ok).
    static dfPanel Popup(GameObject ui, string name, dropAnimation drops)
    {
        dfPanel p = Ui<dfPanel>(name, ui, false);
        dfPanel buttons = Ui<dfPanel>("buttons", Ui<dfPanel>("frame", p));
        // In the force-update window the ok button gets a null toBeClosed, while the other two
        // windows pass themselves.
        Press<ClickValideButton>("ok", buttons, b => b.toBeClosed = name == "pnIfForceUpdate" ? null : p);
        if (name != "pnIfForceUpdate") Press<ClosePopup>("cancel", buttons, b => { b.toBeClosed = p; b.dropAnima = drops; });
        return p;
    }

    // Each reward part (coin, skills) a panel with a "count" label.
    static dfPanel Parts(string name, object parent)
    {
        dfPanel p = Ui<dfPanel>(name, parent, false);
        // Each of the four parts is a panel holding one label named count that starts at "0", so
        // every part is read through the same relative path.
        foreach (string part in new[] { "coin", "green_skill", "blue_skill", "yellow_skill" }) Ui<dfLabel>("count", Ui<dfPanel>(part, p), true, "0");
        return p;
    }

    // The 7-day reward board: a day button per day (GetReward reads the day from the name's last digit), the held-day tip and the claimed popup.
    static dfPanel Reward(GameObject ui)
    {
        dfPanel board = Ui<dfPanel>("pnReward", ui, false);
        dfPanel tip = Parts("tip", board);
        // The claimed popup starts hidden, and the parts panel made inside it is switched visible
        // at once.
        dfPanel got = Ui<dfPanel>("reward_container", board, false);
        Add<GetRewardScript>(got);
        Parts("get_reward", got).IsVisible = true;
        AudioSource sound = Audio(board, "reward");
        // i runs from 1 to 7, so the names are day1 to day7 and each name's last digit is its day.
        for (int i = 1; i <= 7; i++)
        {
            dfButton day = Ui<dfButton>("day" + i, board);
            day.BackgroundSprite = "button_dayprice_2";
            Tween<dfTweenVector2>(day, "heart_beat", null, "", 0.5f);
            Add<GetReward>(day, g => { g.tip = tip; g.getRewardContainer = got; g.rewardAudioSource = sound; });
        }
        Press<HideComponent>("close", board, h => h.component = board);
        return board;
    }

    static dfPanel Setting(GameObject ui)
    {
        dfPanel p = Ui<dfPanel>("pnSetting", ui, false);
        Ui<dfButton>("music", p); Ui<dfButton>("sound", p);
        Press<TutorialScript>("tutorial", p);
        Press<HideComponent>("close", p, h => h.component = p);
        return p;
    }

    static dfPanel Ranking(GameObject ui)
    {
        dfPanel p = Ui<dfPanel>("pnRanking", ui, false);
        tab_all_click all = Press<tab_all_click>("tab_all", p);
        tab_friends_click friends = Press<tab_friends_click>("tab_friends", p);
        all.tag = "actived_tab"; friends.tag = "deactived_tab";
        all.tabFriends = friends.GetComponent<dfButton>(); friends.tabAll = all.GetComponent<dfButton>();
        Ui<dfScrollPanel>("Scroll Panel", p);
        foreach (string row in new[] { "odd", "even" })
        {
            dfPanel template = Ui<dfPanel>(row, p, false); // row panels that the ranking reply clones into the scroll panel
            foreach (string label in new[] { "rank", "name", "score" }) Ui<dfLabel>(label, template);
        }
        Press<HideComponent>("close", p, h => h.component = p);
        return p;
    }

    // The shop: the paths Utils.fillSkillPanel reads, the buy buttons, and the drawer sliding between buying skills and charging gold.
    internal static dfPanel Shop(GameObject ui, dfLabel gold)
    {
        dfPanel shop = Ui<dfPanel>("pnShop", ui, false);
        dfPanel panel = Ui<dfPanel>("Panel 1", shop);
        dfLabel coin = Ui<dfLabel>("coin", panel, true, "0"), coin2 = Ui<dfLabel>("coin2", panel, true, "0");
        dfPanel drawer = Ui<dfPanel>("drawer_panel", panel);
        // The drawer starts at x -2338. MoveToLeft below slides it to -4061, which is 1723 units
        // left, over 0.3 seconds.
        drawer.Position = new Vector3(-2338, 2552, 0);
        // nomoney sits under the UI root beside the shop rather than inside it, and every buy
        // button receives it.
        dfPanel nomoney = Ui<dfPanel>("nomoney", ui, false);
        Press<HideComponent>("close", nomoney, h => h.component = nomoney);
        dfPanel buy = Ui<dfPanel>("buy_panel", drawer);
        // Index i picks the script below: 0 is DuduClick with the green count, 1 is LengmianClick
        // with the blue count, and 2 is BaozouClick with the yellow count.
        string[] skills = { "1_dudu_panel", "2_lengmian_panel", "3_baozou_panel" };
        for (int i = 0; i < 3; i++)
        {
            dfPanel s = Ui<dfPanel>(skills[i], buy);
            Ui<dfRichTextLabel>("description", s);
            Ui<dfLabel>("name", Ui<dfSprite>("img", s));
            Ui<dfLabel>("tip", s); Ui<dfLabel>("cost", s);
            dfLabel own = Ui<dfLabel>("own_number", s);
            if (i == 0) Press<DuduClick>("buy", s, b => { b.globalCoin = gold; b.shopCoin = coin; b.chargeCoin = coin2; b.greenSkillCount = own; b.nomoneyPanel = nomoney; });
            if (i == 1) Press<LengmianClick>("buy", s, b => { b.globalCoin = gold; b.shopCoin = coin; b.chargeCoin = coin2; b.blueSkillCount = own; b.nomoneyPanel = nomoney; });
            if (i == 2) Press<BaozouClick>("buy", s, b => { b.globalCoin = gold; b.shopCoin = coin; b.chargeCoin = coin2; b.yellowSkillCount = own; b.nomoneyPanel = nomoney; });
        }
        dfPanel charge = Ui<dfPanel>("charge_panel", drawer);
        dfScrollPanel scroll = Ui<dfScrollPanel>("Scroll Panel", charge);
        dfPanel watch = Ui<dfPanel>("0_pile_panel", scroll);
        dfLabel free = Ui<dfLabel>("free", watch, true, "free");
        Ui<dfLabel>("Label", Ui<dfPanel>("Panel", watch), true, "no video now");
        Ui<dfLabel>("cost", watch);
        Press<WatchVedioInShop>("watch_for_gold", watch, w => { w.free = free; w.watch = w.GetComponent<dfButton>(); });
        foreach (string pack in new[] { "1_pile_panel", "2_bag_panel", "3_box_panel" })
        {
            dfPanel p = Ui<dfPanel>(pack, scroll);
            Ui<dfLabel>("Label 1", p); Ui<dfLabel>("Label 2", p); Ui<dfLabel>("cost", p);
            // The first character of the pack name chooses its buy script.
            if (pack[0] == '1') Press<PileClick>("buy", p);
            if (pack[0] == '2') Press<BagClick>("buy", p);
            if (pack[0] == '3') Press<BoxClick>("buy", p);
        }
        Press<MoveToLeft>("to_charge", panel, m =>
        {
            // The start value is read from the drawer's position as set above, so that assignment
            // must come first.
            m.moveLeft = Tween<dfTweenVector3>(m, "moveLeft", drawer, "Position", 0.3f);
            m.moveLeft.StartValue = drawer.Position; m.moveLeft.EndValue = new Vector3(-4061, 2552, 0);
        });
        // This close button is made with Ui and Add rather than Press, so it gets no press tweens
        // and no click sound.
        Add<InnerShopClose>(Ui<dfButton>("close", panel), c => { c.pnShop = shop; c.drawer = drawer; });
        return shop;
    }
}
