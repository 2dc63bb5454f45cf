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
}
