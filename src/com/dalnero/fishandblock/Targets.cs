/*
 * Holds a list of JSON entries in a lazily created singleton and reports which entry a score
 * beats. getLoser looks only at the first entry. If the score is strictly above that entry's
 * "score" field, its name is returned and the entry is removed; otherwise the result is an empty
 * string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.dalnero.fishandblock
{

    public class Targets
    {
        static Targets instance;
        List<JSONObject> data;

        Targets() { }

        public static Targets Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Targets();
                }
                return instance;
            }
        }

        public List<JSONObject> Data
        {
            get 
            {
                return data;    
            }
            set
            {
                data = value;
            }
        }

        public string getLoser(int score)
        {
            string rt = string.Empty;
            if(data == null || data.Count == 0)
            {
                return string.Empty;
            }
            // Quotes are stripped from the field text before parsing, so "120" becomes 120; a
            // non-numeric value makes int.Parse throw.
            string str = data[0].GetField("score").ToString().Replace("\"", string.Empty);
            int n = int.Parse(str);
            // Equal scores do not count, and beating several entries takes one call per entry.
            if(score > n)
            {
                Debug.Log(data[0].GetField("name") + ", you lose, remove you out of the list");
                Debug.Log("still " + data.Count + " in the list");
                rt = data[0].GetField("name").ToString();
                data.RemoveAt(0);
            }

            return rt;
        }
    }
}
