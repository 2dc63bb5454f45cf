/*
 * Holds the player's gold, skill counts, skill prices and use limits, IAP gold amounts and revive
 * costs as static MyEncryptInt values. Awake fills them from saved strings and from
 * DownloadShopData's JSON. Spending paths (buySkill, goldSpend, battleRebirth) compare the cost
 * with the gold held, subtract, and then persist through saveGameMoney. The purchase flow starts
 * in IAPshopping, which passes an index to the IAPShoppingBase object, and finishes in
 * iapShopEndSucc or iapShopEndFail, which map the paycode back to an index, credit gold and fire
 * CEventProxy events. All state is static, so every instance and caller shares it.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnero.Platform;

public class ShopControl : MonoBehaviour 
{
	/// <summary>
	/// Of these, buySkill, goldSpend and battleRebirth return only Success or Fail_GoldNotEnough.
	/// </summary>
	public enum GameSkillBuyState
	{
		GameBuyState_Success                = 0,
		GameBuyState_Fail_GoldNotEnough     = 1,
		GameBuyState_Fail_SkillNotEnough    = 2,
		GameBuyState_Fail_Other             = 3,
	}

	/// <summary>
	/// Last index passed to IAPshopping; iapShopEndSucc puts it in front of the paycode in the
	/// string sent to BackDataControl.
	/// </summary>
	private static int iapShopIndex = 0;
	private static IAPShoppingBase iapshoping_target = null;
	
	void Start()
	{
		IAPShoppingBase tIAP = getIAPShop();
		if(tIAP != null)
		{
			tIAP.setMusicEnabled();
		}
	}

	/// <summary>
	/// Creates an IAPShoppingMMHE on the first call and returns that same object afterwards, so the
	/// result is never null.
	/// </summary>
	private static IAPShoppingBase getIAPShop()
	{
		if(iapshoping_target == null)
		{
            iapshoping_target = new IAPShoppingMMHE();
		}
		return iapshoping_target;
	}
	
	public static void iapShopEndSucc(string str_)
	{
		IAPShoppingBase tIAP = getIAPShop();
		if(tIAP != null)
		{
			// Maps the returned paycode to an item index. For example, "002" gives 1, and the
			// credit is iapGoldNums[1]. An unknown code gives -1 and credits nothing, but the
			// success events below still fire.
			int mgi = tIAP.IAPShoppingSucc(str_);
			if(mgi >= 0)
			{
				int gold_num = getIAPGoldNum(mgi);
				if(gold_num > 0)
				{
					GameGold.addData(gold_num);
					saveGameMoney();
					CEventProxy.Fire(EventKeys.event_key_gamedatachange_gold);	
				}
			}
			
			CEventProxy.Fire(EventKeys.event_key_iapEndSucc);
			CEventProxy.Fire(EventKeys.event_key_iapEnd, "succ");
		}
		
		// Only logs; by this point any gold has already been credited, whatever the refresh state.
		if(DownloadShopData.IsUpdataNewData == true)
		{
		}
		else
		{
			Debug.Log("数据未更新，充值数据可能有误");	
		}
        // Joins the two without a separator; index 2 and paycode "003" give "2003".
        string ssdebug = iapShopIndex + string.Empty + str_;
        BackDataControl.sendIAP(ssdebug);
	}

	public static void iapShopEndFail(string str_)
	{
		IAPShoppingBase tIAP = getIAPShop();
		if(tIAP != null)
		{
			// A failure changes no gold; it only logs through the back end and fires the fail
			// events.
			tIAP.IAPShoppingFail(str_);
		}
		CEventProxy.Fire(EventKeys.event_key_iapEndFail);
		CEventProxy.Fire(EventKeys.event_key_iapEnd, "fail");
	}
	
	public static void isMusicEnabled(string str_)
	{
		IAPShoppingBase tIAP = getIAPShop();
		if(tIAP != null)
		{
			bool music_enabled = true;
			// Only the exact string "0" turns music and sound off; null, empty or any other text
			// turns them on.
			if(!string.IsNullOrEmpty(str_)
				&& str_.Equals("0"))
			{
				music_enabled = false;	
			}
			tIAP.isMusicEnabled(music_enabled);
		}
	}
	


    public static bool gameExit()
    {
        IAPShoppingBase tIAP = getIAPShop();
        if (tIAP != null)
        {
            return tIAP.gameExit();
        }
        return false;
    }

    public static void moreGame()
    {
        IAPShoppingBase tIAP = getIAPShop();
        if (tIAP != null)
        {
            tIAP.moreGame();
        }
    }

	public static void IAPshopping(int shopindex_)
	{
		iapShopIndex = shopindex_;
		
		// Asks for a shop data refresh when the data is not yet updated, but does not wait for it
		// before starting the purchase. Gold is credited later, in iapShopEndSucc.
		if(DownloadShopData.IsUpdataNewData == false)
		{
			DownloadShopData.updataShopDataFile2();
		}

		IAPShoppingBase tIAP = getIAPShop();
		if(tIAP != null)
		{
			tIAP.IAPShoppingItem(shopindex_);
		}
	}

    //遊戲币
    private const int rebirthGold_def = 600;
    /// <summary>
    /// Revive cost for each revive count, taken from the download by readRebirthGolds; it stays
    /// null if no data was found.
    /// </summary>
    private static List<MyEncryptInt> rebirthGoldNums = null;

    /// <summary>
    /// Number of successful revives since the last resetBattleRebirthCount; it picks the entry in
    /// rebirthGoldNums.
    /// </summary>
    private static int battleRebirthCount = 0;

    public static void resetBattleRebirthCount()
    {
        battleRebirthCount = 0;
    }
    public static int battleRebirthGold()
    {
        int rn = battleRebirthCount;
        if (rebirthGoldNums != null)
        {
            // Clamps the count into the table, so revives past the end reuse the last cost. For
            // example, with 3 entries and a count of 5, entry 2 is used. With no table, the cost
            // is 600.
            if (rn < 0) rn = 0;
            if (rn >= rebirthGoldNums.Count) rn = rebirthGoldNums.Count - 1;

            return rebirthGoldNums[rn].readDataEncrypt();
        }
        return rebirthGold_def;
    }
    //复活
    public static GameSkillBuyState battleRebirth()
    {
        // The cost is read before the count goes up, so this revive is charged at the current
        // count. The count rises only when the revive is paid.
        int needgold = battleRebirthGold();
        int hasgold = getGameGold();
        if (hasgold >= needgold)
        {
            GameGold.subData(needgold);
            saveGameMoney();
            battleRebirthCount++;
            return GameSkillBuyState.GameBuyState_Success;
        }
        return GameSkillBuyState.GameBuyState_Fail_GoldNotEnough;
    }
    //购买
    public static GameSkillBuyState goldSpend(int gold_)
    {
        int needgold = gold_;
        int hasgold = getGameGold();
        // A balance equal to the cost is enough; 100 gold against a cost of 100 succeeds and
        // leaves 0.
        if (hasgold >= needgold)
        {
            GameGold.subData(needgold);
            saveGameMoney();
            return GameSkillBuyState.GameBuyState_Success;
        }
        return GameSkillBuyState.GameBuyState_Fail_GoldNotEnough;
    }


	//技能
	private static List<MyEncryptInt> gameSkillNums = null; //数量
    private static List<MyEncryptInt> gameSkillPrices = null; //价格
    private static List<MyEncryptInt> gameSkillUseNums = null; //可以使用的个数
	/// <summary>
	/// Copied by value from DownloadShopData in readADShowGold.
	/// </summary>
	private static MyEncryptInt adShowRewardGold = new MyEncryptInt();

	public static GameSkillBuyState buySkill(MyGameSkill.GameSkillIndex skillIndex_t)
	{
		// The price comes from gameSkillPrices; an index outside that list gives a price of 0.
		int skillprice = getGameSkillPrice(skillIndex_t);
		int hasgold = getGameGold();
		if(hasgold >= skillprice)
		{
			// The skill count and the gold change in memory first; saveGameMoney then writes both.
			getGameSkillNumEncrypt(skillIndex_t).addData(1);
			GameGold.subData(skillprice);
			saveGameMoney();
			return GameSkillBuyState.GameBuyState_Success;
		}
		return GameSkillBuyState.GameBuyState_Fail_GoldNotEnough;
	}
	
	public static int getGameGold()
	{
		// Returns the decoded balance kept in gameGold.
		return gameGold.readDataEncrypt();
	}

    //技能全局CD
    private const float gameSkillgCD_def = 1.5f;
    /// <summary>
    /// -1 means not yet found. Once the JSON field is found, its value is cached. Until then, each
    /// call reads the JSON again and returns the 1.5 default.
    /// </summary>
    private static float gameskillpubliccd = -1;
    public static float getGameSkillPublicCD()
    {
        if (gameskillpubliccd < 0)
        {
            // Assumes DownloadShopData.ShopTextJson is already set; it is dereferenced without a
            // null check.
            JSONObject gameItem = DownloadShopData.ShopTextJson.GetField("fish");
            if (gameItem != null)
            {
                JSONObject skillpubliccd = gameItem.GetField("skillpubliccd");
                if (skillpubliccd != null)
                {
                    gameskillpubliccd = skillpubliccd.f;
                    Debug.Log(gameskillpubliccd);
                    return gameskillpubliccd;
                }
            }
            return gameSkillgCD_def;
        }
        return gameskillpubliccd;
    }

    public static float getGameSkillCD(MyGameSkill.GameSkillIndex skillIndex_t)
    {
        int index = (int)skillIndex_t;
        JSONObject gameItem = DownloadShopData.ShopTextJson.GetField("fish");
        if (gameItem != null)
        {
            JSONObject skillcds = gameItem.GetField("skillcds");
            // Reads fish.skillcds[index]. If the field is missing or is not an array, 9.99 is
            // returned.
            if (skillcds != null && skillcds.type == JSONObject.Type.ARRAY)
            {
                JSONObject jcd = skillcds[index];
                return jcd.f;
            }
        }
        return 9.99f;
    }

    public static int getGameSkillUseNum(MyGameSkill.GameSkillIndex skillIndex_t)
    {
        int index = (int)skillIndex_t;
        // Bounds-checked. It returns 0 before readSkillUseNum has run or for an index outside the
        // list.
        if (gameSkillUseNums != null && ((int)skillIndex_t) >= 0 && gameSkillUseNums.Count > index)
        {
            return gameSkillUseNums[index].readDataEncrypt();
        }
        return 0;
    }

    public static int getGameSkillPrice(MyGameSkill.GameSkillIndex skillIndex_t)
    {
        int index = (int)skillIndex_t;
        // Bounds-checked. It returns 0 before readSkillPrice has run or for an index outside the
        // list.
        if (gameSkillPrices != null && ((int)skillIndex_t) >= 0 && gameSkillPrices.Count > index)
        {
            return gameSkillPrices[index].readDataEncrypt();
        }
        return 0;
    }

    public static int getGameSkillNum(MyGameSkill.GameSkillIndex skillIndex_t)
    {
        int index = (int)skillIndex_t;
        // Bounds-checked. It returns 0 before readSaveData has run or for an index outside the
        // list.
        if (gameSkillNums != null && ((int)skillIndex_t) >= 0 && gameSkillNums.Count > index)
        {
            return gameSkillNums[index].readDataEncrypt();
        }
        return 0;
    }

    /// <summary>
    /// Returns the stored object itself, so addData on the result changes the live count. It
    /// returns null outside the list.
    /// </summary>
    public static MyEncryptInt getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex skillIndex_t)
    {
        int index = (int)skillIndex_t;
        if (gameSkillNums != null && ((int)skillIndex_t) >= 0 && gameSkillNums.Count > index)
        {
            return gameSkillNums[index];
        }
        return null;
    }

    public static int getGameSkillCount()
    {
        if (gameSkillNums != null)
        {
            // The length was set by readSaveData from the number of defskillnum entries.
            return gameSkillNums.Count;
        }
        return 0;
    }

    private static string saveKey_gameMoney = "sc_aomnssggtt01100";
    /// <summary>
    /// Each skill's count is saved under this prefix plus its index, for example the prefix
    /// followed by "0", then "1".
    /// </summary>
    private static string saveKey_gameSkillNum = "sc_aomnksssi02011200";
    private static JSONObject gameDataJson = null;

    //数值存储    
    public static void saveGameMoney()
    {
        string gold_str = gameGold.readDataEncryptString();
        SaveUserData.SaveString(ShopControl.saveKey_gameMoney, gold_str);
        int gameskillcount = getGameSkillCount();
        for (int i = 0; i < gameskillcount; i++)
        {
            string skillname = saveKey_gameSkillNum + i;
            SaveUserData.SaveString(skillname, gameSkillNums[i].readDataEncryptString());
        }
    }

    //获取加密数据
    public static MyEncryptInt AdShowRewardGold
    {
        get { return ShopControl.adShowRewardGold; }
    }
    public static MyEncryptInt GameGold
    {
        // Gives the live object, so GameGold.addData and subData change the balance directly.
        get { return ShopControl.gameGold; }
    }
    public static JSONObject GameoverTexts
    {
        get { return ShopControl.gameoverTexts; }
    }
    public static JSONObject LoadingTexts
    {
        get { return ShopControl.loadingTexts; }
    }

    public static int getIAPGoldNum(int si_t)
    {
        // The index comes from IAPShoppingSucc. An index outside iapGoldNums gives 0, so
        // iapShopEndSucc credits nothing.
        if (iapGoldNums != null && si_t >= 0 && iapGoldNums.Count > si_t)
        {
            return iapGoldNums[si_t].readDataEncrypt();
        }
        return 0;
    }

    //遊戲币數量
    private static List<MyEncryptInt> iapGoldNums = null; //充值数量
    private static MyEncryptInt gameGold = new MyEncryptInt(); //遊戲鸟数据
    /// <summary>
    /// Both stay null unless the matching JSON field is a non-empty array.
    /// </summary>
    private static JSONObject gameoverTexts = null;
    private static JSONObject loadingTexts = null;

    private static void readGameoverAndLoadingText()
    {
        if (DownloadShopData.ShopTextJson != null)
        {
            // Cleared first so that texts from an earlier download do not survive when the new
            // data lacks them.
            gameoverTexts = null;
            loadingTexts = null;
            JSONObject gameItem = DownloadShopData.ShopTextJson.GetField("fish");
            if (gameItem != null)
            {
                JSONObject gameoverfield = gameItem.GetField("gameover");
                JSONObject loadingfield = gameItem.GetField("loading");
                if (gameoverfield != null && gameoverfield.IsArray)
                {
                    List<JSONObject> glist = gameoverfield.list;
                    if(glist != null && glist.Count > 0)
                    {
                        gameoverTexts = gameoverfield;
                    }
                }
                if (loadingfield != null && loadingfield.IsArray)
                {
                    List<JSONObject> llist = loadingfield.list;
                    if (llist != null && llist.Count > 0)
                    {
                        loadingTexts = loadingfield;
                    }
                }
            }
        }
    }

    private static void readADShowGold()
    {
        if (DownloadShopData.AdShowRewardGold != null)
        {
            // Copies the value into the existing object. If there is no source, the previous
            // reward is kept.
            adShowRewardGold.changeData(DownloadShopData.AdShowRewardGold.readDataEncrypt());
        }
    }

    //金币数量
    private static void readRebirthGolds()
    {
        // Builds a list the same length as the download. Any entry for which getRebirthGoldNum
        // returns -1 keeps the default value of a new MyEncryptInt.
        if (DownloadShopData.rebirthGoldNums != null)
        {
            int sli = DownloadShopData.rebirthGoldNums.Count;

            rebirthGoldNums = new List<MyEncryptInt>(sli);
            for (int i = 0; i < sli; i++)
            {
                rebirthGoldNums.Add(new MyEncryptInt());
            }
            for (int i = 0; i < sli; i++)
            {
                int gold = DownloadShopData.getRebirthGoldNum(i);
                if (gold != -1)
                {
                    rebirthGoldNums[i].changeData(gold);
                }
            }
        }
        else
        {
            Debug.LogWarning("DownloadShopData.rebirthGoldNums is null ");
        }
    }

    //金币数量
    private static void readIapGolds()
    {
        // Unlike readRebirthGolds, missing data leaves the earlier list in place and logs nothing.
        if (DownloadShopData.iapGoldNums != null)
        {
            int sli = DownloadShopData.iapGoldNums.Count;

            iapGoldNums = new List<MyEncryptInt>(sli);
            for (int i = 0; i < sli; i++)
            {
                iapGoldNums.Add(new MyEncryptInt());
            }
            for (int i = 0; i < sli; i++)
            {
                int gold = DownloadShopData.getIAPGoldNum(i);
                if (gold != -1)
                {
                    iapGoldNums[i].changeData(gold);
                }
            }
        }
    }

    /// <summary>
    /// Needs ShopTextJson to contain fish, defgold and defskillnum; each is dereferenced without a
    /// null check. Saved values take priority, and the JSON defaults are used only when nothing is
    /// saved. For example, a defskillnum of [2,0,1] creates three skills, each read from its own
    /// save key or else from 2, 0 or 1.
    /// </summary>
    private void readSaveData()
    {
        JSONObject gameItem = DownloadShopData.ShopTextJson.GetField("fish");

        JSONObject defgoldjson = gameItem.GetField("defgold");

        JSONObject defskillnumjson = gameItem.GetField("defskillnum");

        //改变初始化数值为data表中数据
        int defgold = 0;
        List<JSONObject> defskillnumlist = null;
        if (defgoldjson.IsNumber)
        {
            // The JSON number is truncated toward zero when cast to int.
            defgold = (int)defgoldjson.n;
        }
        if (defskillnumjson.IsArray)
        {
            defskillnumlist = defskillnumjson.list;
        }
        //遊戲鸟数据
        string gameGold_str = SaveUserData.ReadString(saveKey_gameMoney);
        if (string.IsNullOrEmpty(gameGold_str))
        {
            gameGold.changeData(defgold);
        }
        else
        {
            gameGold.changeDataString(gameGold_str);
            Debug.Log("gold:  " + gameGold.readDataEncrypt());
        }

        //投标数据
        int sct = defskillnumlist.Count;
        gameSkillNums = new List<MyEncryptInt>(sct);
        if (sct > 0)
        {
            for (int i = 0; i < sct; i++)
            {
                gameSkillNums.Add(new MyEncryptInt());
            }

            for (int i = 0; i < sct; i++)
            {
                string skillgameSkillNum = saveKey_gameSkillNum + i;
                string savedGameSkillNum_str = SaveUserData.ReadString(skillgameSkillNum);
                if (string.IsNullOrEmpty(savedGameSkillNum_str))
                {
                    int defnum = (int)defskillnumlist[i].n;
                    gameSkillNums[i].changeData(defnum);
                }
                else
                {
                    gameSkillNums[i].changeDataString(savedGameSkillNum_str);
                }
            }
        }
    }

    private static void readSkillPrice()
    {
        if (DownloadShopData.gameSkillDatas != null)
        {
            int sli = DownloadShopData.gameSkillDatas.Count;

            gameSkillPrices = new List<MyEncryptInt>(sli);
            for (int i = 0; i < sli; i++)
            {
                gameSkillPrices.Add(new MyEncryptInt());
            }
            for (int i = 0; i < sli; i++)
            {
                // gameSkillDatas is read as pairs: skill i has its price at 2i and its use limit
                // at 2i+1. For example, skill 1 reads index 2 for its price.
                int price = DownloadShopData.getGameSkillData(i * 2);
                if (price != -1)
                {
                    gameSkillPrices[i].changeData(price);
                }
            }
        }
    }

    private static void readSkillUseNum()
    {
        if (DownloadShopData.gameSkillDatas != null)
        {
            int sli = DownloadShopData.gameSkillDatas.Count;

            gameSkillUseNums = new List<MyEncryptInt>(sli);
            for (int i = 0; i < sli; i++)
            {
                gameSkillUseNums.Add(new MyEncryptInt());
            }
            for (int i = 0; i < sli; i++)
            {
                int num = DownloadShopData.getGameSkillData(i * 2 + 1);
                if (num != -1)
                {
                    gameSkillUseNums[i].changeData(num);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds only the tables that come from the download; the saved gold and skill counts are
    /// left unchanged.
    /// </summary>
    public static void readDataFromDownload()
    {
        readGameoverAndLoadingText();
        
        readSkillPrice();
        readSkillUseNum();
        readIapGolds();
        readADShowGold();
        readRebirthGolds();
    }

    void Awake()
    {
        // Saved data is loaded before the download tables; both steps need DownloadShopData to
        // hold its JSON already.
        readSaveData();

        readDataFromDownload();
    }

    void OnDestroy()
    {
        // Persists gold and skill counts when the component is destroyed.
        saveGameMoney();
    }
}
