/*
 * Runs the daily login reward cycle. Start requests the current time from the server when there is
 * a network; the callback parses it, records minutes since the last login, flags whether a full
 * day has passed since the daily-reward stamp, and compares today's day number with the last claim
 * day to advance a login counter and set RewardState. prizeCurrentReward then grants at most one
 * claim per day from 28 numbers, seven days of four amounts, adding gold and skill counts, saving
 * state and firing change events.
 */
using UnityEngine;
using System;
using Dalnero.Platform;
using LitJson;

public class MyContinuousLoginControl : MonoBehaviour
{

    void Start()
    {
        // Stays Fail unless the server-time callback finds a first claim or a new day.
        rewardState = ContiLoginRewardState.loginReward_Fail;


        bool isWiFi_ = GameJustOpen.isNetworkConnection();
        if (isWiFi_)
        {
            MyHttpControl.share().sendAsyncHttpFull("http://sdk.fishgame.example/fish/gettime.jsp", MyHttpType.http_type_get, null, clcCallBackString);
        }
        else
        {
            // Without a network the state is NotReachable, which blocks claiming, and login is
            // reported finished at once.
            rewardState = ContiLoginRewardState.loginReward_NotReachable;
            isLoginEnd = true;
        }
    }

    void Update()
    {

    }

    public enum ContiLoginRewardState
    {
        loginReward_SUC = 1,
        loginReward_Fail = 2,
        loginReward_NotReachable = 3
    }

    public static ContiLoginRewardState RewardState
    {
        get
        {
            return rewardState;
        }
    }

    /// <summary>
    /// dayindex_ must be 0 to 6; it picks four consecutive numbers starting at dayindex_ * 4, so
    /// day 2 gives indexes 8 to 11 as gold and three item amounts.
    /// </summary>
    public static JSONObject showReward(int dayindex_)
    {

        int[] intDatas = loginRewardDataParsing(loginRewardString);
        if (intDatas != null && intDatas.Length == 28)
        {
            int[] curRewardDatas = new int[4];
            int forIndex = dayindex_;
            for (int i = 0, iCount = curRewardDatas.Length; i < iCount; i++)
            {
                curRewardDatas[i] = intDatas[i + forIndex * 4];
            }
            JSONObject retJson = new JSONObject();
            retJson.AddField("gold", curRewardDatas[0]);
            retJson.AddField("item1", curRewardDatas[1]);
            retJson.AddField("item2", curRewardDatas[2]);
            retJson.AddField("item3", curRewardDatas[3]);
            return retJson;
        }
        return null;
    }




    public static bool isCanPrizeReward()
    {
        // Both values are year*10000+month*100+day numbers; equal means today's reward was already
        // taken.
        if (lastPrizeTime == today_nyr)
        {
            return false;
        }
        if (rewardState == ContiLoginRewardState.loginReward_SUC)
        {
            int[] intDatas = loginRewardDataParsing(loginRewardString);
            if (intDatas != null && intDatas.Length == 28)
            {
                return true;
            }
        }
        return false;
    }
    //领取 及更新状态
    public static JSONObject prizeCurrentReward()
    {
        if (lastPrizeTime == today_nyr)
        {
            return null;
        }
        if (rewardState == ContiLoginRewardState.loginReward_SUC)
        {
            int[] intDatas = loginRewardDataParsing(loginRewardString);
            if (intDatas != null && intDatas.Length == 28)
            {
                int[] curRewardDatas = new int[4];
                // The counter cycles through seven days: a count of 9 gives 9 % 7 = 2, the third
                // day's four numbers.
                int forIndex = curLoginCount.readDataEncrypt() % 7;
                for (int i = 0, iCount = curRewardDatas.Length; i < iCount; i++)
                {
                    curRewardDatas[i] = intDatas[i + forIndex * 4];
                }
                JSONObject retJson = new JSONObject();
                retJson.AddField("gold", curRewardDatas[0]);
                retJson.AddField("item1", curRewardDatas[1]);
                retJson.AddField("item2", curRewardDatas[2]);
                retJson.AddField("item3", curRewardDatas[3]);
                lastPrizeTime = today_nyr;
                saveTimeOffset(today_nyr);
                // After a claim the state leaves SUC, so further claims this session fail even
                // before the date check.
                rewardState = ContiLoginRewardState.loginReward_NotReachable;

                // The counter is saved only here; the new-day increment made in the callback is
                // not stored until the player claims.
                saveLoginCount(curLoginCount.readDataEncrypt());

                // Gold is added only when non-zero; the gold change event lets listeners refresh.
                if (curRewardDatas[0] != 0)
                {
                    ShopControl.GameGold.addData(curRewardDatas[0]);
                    CEventProxy.Fire(EventKeys.event_key_gamedatachange_gold);
                }
                // If any item amount is non-zero, all three skill counts are added, zeros
                // included, and one skill change event fires.
                if (curRewardDatas[1] != 0 || curRewardDatas[2] != 0 || curRewardDatas[3] != 0)
                {
                    ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_green).addData(curRewardDatas[1]);
                    ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_blue).addData(curRewardDatas[2]);
                    ShopControl.getGameSkillNumEncrypt(MyGameSkill.GameSkillIndex.GAME_SKILL_yellow).addData(curRewardDatas[3]);
                    CEventProxy.Fire(EventKeys.event_key_gamedatachange_skill);
                }

                ShopControl.saveGameMoney();
                return retJson;
            }
        }
        return null;
    }




    private static ContiLoginRewardState rewardState;

    private static bool isLoginEnd = false;
    public static bool IsLoginEnd
    {
        get
        {
            return isLoginEnd;
        }
    }



    private static MyEncryptInt curLoginCount = new MyEncryptInt();
    public static int getTodayLoginCount()
    {
        if (curLoginCount != null)
        {
            int count = curLoginCount.readDataEncrypt();
            // Gives the position in the seven-day cycle; a count of 15 gives 1.
            return count % 7;
        }
        return 0;
    }




    private static string loginRewardString;
    public static void changeLoginReward(string str_)
    {
        // Null or empty input keeps the previous string; with no string the parser falls back to
        // its default table.
        if (!string.IsNullOrEmpty(str_))
        {
            loginRewardString = str_;
        }
    }

    /// <summary>
    /// Stays -1 until a later login shows a positive gap in minutes from the previous one.
    /// </summary>
    private static int loginOffsetTimeMinute = -1;
    public static int LoginOffsetTimeMinute
    {
        get
        {
            return loginOffsetTimeMinute;
        }
    }
    private static bool isHaveEvenydayReward = false;

    private static string mcc_key_saveLastLoginTime = "saveLastLoginTime56";
    private static string mcc_key_saveTimeOffset = "mccsaveTimeOffset56";
    private static string mcc_key_saveLoginCount = "mccsaveLoginCount56";
    private static string mcc_key_evenyDayRewardKey = "evenyDayRewardKey56";
    /// <summary>
    /// Day number of the last claim, read from storage by the callback; -1 means never claimed.
    /// </summary>
    private static int lastPrizeTime;
    /// <summary>
    /// Today's day number from server time; -1 until the callback parses it.
    /// </summary>
    private static int today_nyr = -1;

    void clcCallBackString(string sertime)
    {
        // A null reply ends the login step with the state still Fail.
        if (sertime == null)
        {
            isLoginEnd = true;
            return;
        }

        // readLoginCount gives -1 when nothing was saved; each branch below that completes turns
        // that into 0.
        int loginCountTemp = readLoginCount();
        curLoginCount.changeData(loginCountTemp);
        int prizeTime_nxr = readTimeOffset();
        lastPrizeTime = prizeTime_nxr;
        try
        {
            // Expects at least six ';'-separated name=value parts in the order year, month, day,
            // hour, minute, second; a shorter reply throws, is logged below and leaves the state
            // Fail.
            string[] time1 = sertime.Split(new Char[] { ';' });
            string year_ = time1[0].Split(new Char[] { '=' })[1];
            string month_ = time1[1].Split(new Char[] { '=' })[1];
            string day_ = time1[2].Split(new Char[] { '=' })[1];
            string hour_ = time1[3].Split(new Char[] { '=' })[1];
            string min_ = time1[4].Split(new Char[] { '=' })[1];
            string sec_ = time1[5].Split(new Char[] { '=' })[1];
            string dateTime_str = year_ + "-" + month_ + "-" + day_ + " " + hour_ + ":" + min_ + ":" + sec_;

            DateTime dateTime_ = DateTime.Parse(dateTime_str);

            // Read before the new time is saved, so the gap is measured from the previous login.
            string oldLoginDateTime_S = readLastLoginTime();
            saveLastLoginTime(dateTime_str);
            try
            {
                if (!string.IsNullOrEmpty(oldLoginDateTime_S))
                {
                    DateTime oldLoginDateTime = DateTime.Parse(oldLoginDateTime_S);
                    TimeSpan ts = dateTime_ - oldLoginDateTime;
                    double tm_ = ts.TotalMinutes;
                    // A zero or negative gap, such as after a clock moved back, is ignored.
                    if (tm_ > 0)
                    {
                        loginOffsetTimeMinute = (int)tm_;
                    }
                }
            }
            catch (Exception)
            {

            }

            string everydayRewardString = readEveryDayRewardTime();
            try
            {
                if (!string.IsNullOrEmpty(everydayRewardString))
                {
                    DateTime everydayRewardTime = DateTime.Parse(everydayRewardString);
                    TimeSpan ts = dateTime_ - everydayRewardTime;
                    double tm_ = ts.TotalDays;
                    // More than one full day is needed: 30 hours is 1.25 days and sets the flag
                    // and moves the stamp, while 20 hours does neither. With no stamp the current
                    // time is simply stored.
                    if (tm_ > 1)
                    {
                        isHaveEvenydayReward = true;
                        saveEveryDayRewardTime(dateTime_str);
                    }
                }
                else
                {
                    saveEveryDayRewardTime(dateTime_str);
                }
            }
            catch (Exception)
            {

            }

            // Day numbers keep calendar order, so any later day is larger, even across month ends;
            // the difference is not a count of days.
            int nyr_ = dateTime_.Year * 10000 + dateTime_.Month * 100 + dateTime_.Day;
            today_nyr = nyr_;
            // No claim recorded yet: the cycle restarts at 0 and a claim is allowed.
            if (prizeTime_nxr == -1)
            {
                curLoginCount.changeData(0);
                rewardState = ContiLoginRewardState.loginReward_SUC;
                isLoginEnd = true;
                return;
            }
            // Any later day than the last claim advances the counter by exactly one and allows a
            // claim, however many days have passed.
            if (nyr_ - prizeTime_nxr > 0)
            {
                curLoginCount.addData(1);
                rewardState = ContiLoginRewardState.loginReward_SUC;
                isLoginEnd = true;
                return;
            }

            // Same day as the last claim: the state stays Fail, and a missing saved count is set
            // to 0.
            if (curLoginCount.readDataShow() == -1)
            {
                curLoginCount.changeData(0);
            }

        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        isLoginEnd = true;
    }
    private static void saveEveryDayRewardTime(string str_)
    {
        SaveUserData.SaveString(mcc_key_evenyDayRewardKey, str_);
    }
    private string readEveryDayRewardTime()
    {
        return SaveUserData.ReadString(mcc_key_evenyDayRewardKey);
    }
    private static void saveLastLoginTime(string str_)
    {
        SaveUserData.SaveString(mcc_key_saveLastLoginTime, str_);
    }
    private string readLastLoginTime()
    {
        return SaveUserData.ReadString(mcc_key_saveLastLoginTime);
    }
    private static void saveTimeOffset(int offset_)
    {
        // Stored as value*19-5; readTimeOffset adds 5 and divides by 19 to get the value back
        // exactly.
        MyEncryptInt ie = new MyEncryptInt(offset_ * 19 - 5);
        string str_ = ie.readDataEncryptString();
        SaveUserData.SaveString(mcc_key_saveTimeOffset, str_);
    }
    private int readTimeOffset()
    {
        string str_ = SaveUserData.ReadString(mcc_key_saveTimeOffset);
        if (!string.IsNullOrEmpty(str_))
        {
            MyEncryptInt ie = new MyEncryptInt();
            ie.changeDataString(str_);
            int time__ = ie.readDataShow();
            time__ = (time__ + 5) / 19;
            return time__;
        }
        // -1 means nothing saved, which the callback treats as never claimed.
        return -1;
    }
    private static void saveLoginCount(int logincount_)
    {
        // Stored as count*7+3; a count of 4 is saved as 31 and read back as (31-3)/7 = 4.
        MyEncryptInt ie = new MyEncryptInt(logincount_ * 7 + 3);
        string str_ = ie.readDataEncryptString();
        SaveUserData.SaveString(mcc_key_saveLoginCount, str_);
    }
    private int readLoginCount()
    {
        string str_ = SaveUserData.ReadString(mcc_key_saveLoginCount);
        if (!string.IsNullOrEmpty(str_))
        {
            MyEncryptInt ie = new MyEncryptInt();
            ie.changeDataString(str_);
            int time__ = ie.readDataShow();
            time__ = (time__ - 3) / 7;
            return time__;
        }
        return -1;
    }

    /// <summary>
    /// Returns 28 numbers from a comma-separated string; an empty string, a count other than 28 or
    /// an exception while parsing gives the built-in default table.
    /// </summary>
    private static int[] loginRewardDataParsing(string enc_)
    {
        int[] jso = { 200, 1, 0, 1, 100, 2, 1, 1, 100, 2, 1, 1, 100, 2, 1, 1, 100, 2, 1, 1, 100, 2, 1, 1, 100, 2, 1, 1 };
        if (!string.IsNullOrEmpty(enc_))
        {
            try
            {
                string[] strs = enc_.Split(new Char[] { ',' });
                if (strs.Length == 28)
                {
                    int[] intEveryDayRewards = new int[28];

                    for (int i = 0, iCount = strs.Length; i < iCount; i++)
                    {
                        int val_ = MyTools.getIntFromString(strs[i]);
                        intEveryDayRewards[i] = val_;
                    }
                    return intEveryDayRewards;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        return jso;
    }

}
