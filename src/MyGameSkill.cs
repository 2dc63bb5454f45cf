using UnityEngine;

public class MyGameSkill
{
    public MyGameSkill()
    {
    }
    /// <summary>
    /// 技能下标
    /// </summary>
    public enum GameSkillIndex
    {
        GAME_SKILL_green,
        GAME_SKILL_blue,
        GAME_SKILL_yellow,
    }
    /// <summary>
    /// 购买技能结果 (the int of ShopControl.GameSkillBuyState)
    /// </summary>
    public enum GameSkillBuying
    {
        BUYING_SUCCESS,
        BUYING_ENOUGH_MONEY,
        BUYING_ENOUGH_SKILL,
        BUYING_FAIL,
    }
}
