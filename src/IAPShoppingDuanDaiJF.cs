/*
 * IAP back end whose more-games action does nothing and whose exit request always returns false.
 */
using UnityEngine;

public class IAPShoppingDuanDaiJF : IAPShoppingBase
{
	
	public IAPShoppingDuanDaiJF(){}
	
	//更多游戏
	public override void moreGame()
	{
	}
	//退出游戏
	public override bool gameExit()
	{
		return false;
	}
}
