// Stand-in for the game's Android activity and the carrier billing, exit dialog and sound switch behind it.
using com.unity3d.player;
using UnityEngine;

public class GameActivity
{
    // The carrier billing answers unpaid; only tests set this to make it answer paid.
    public static bool billingAnswersPaid;

    // The name of the GameObject holding PlatformFunctionCall: src does not name it, so the scene names it after the component.
    public const string CallbackObject = "PlatformFunctionCall";

    public void IAPShoppingItem(string paycode)
    {
        Debug.Log("Billing: paycode " + paycode + (billingAnswersPaid ? " paid" : " not paid"));
        UnityPlayer.UnitySendMessage(CallbackObject, billingAnswersPaid ? "IAPShoppingSucc" : "IAPShoppingFail", paycode);
    }

    // The exit dialog: the player confirms, and the activity ends the game.
    public void gameexit()
    {
        Debug.Log("Exit dialog: confirmed");
        Application.Quit();
    }

    // The sound switch of the platform: music on.
    public int IAPIsMusicEnabled(string unused) { return 1; }
}
