// Stand-in for the Java side of the Unity player on Android: the current activity, and UnitySendMessage back into the game.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly GameActivity currentActivity = new GameActivity();
        static readonly Queue<string[]> messages = new Queue<string[]>();

        static UnityPlayer() { EngineLoop.BeforeUpdate += Deliver; }

        // As on a device, the message reaches the game on its main thread, in the next frame: the active object of that name gets the method called with the string.
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            messages.Enqueue(new[] { objectName, methodName, message });
        }

        static void Deliver()
        {
            while (messages.Count > 0)
            {
                string[] m = messages.Dequeue();
                GameObject go = GameObject.Find(m[0]);
                bool found = false;
                if (go != null) foreach (Component c in go.GetComponents<MonoBehaviour>()) found |= EngineLoop.Call(c, m[1], m[2], true);
                if (!found) Debug.LogWarning("UnitySendMessage: no method " + m[1] + " on an active object named " + m[0]);
            }
        }
    }
}
