/// <summary>
/// 游戏版本状态 (GameVer saves it as an int; 1, the default of a first run without a network, is offline)
/// </summary>
public enum GameVerState
{
	VER_STATE_OFFLine = 1,
	VER_STATE_BiXuGengXin = 2,
	VER_STATE_YouGengXin = 3,
	VER_STATE_WuGengXin = 4,
}
