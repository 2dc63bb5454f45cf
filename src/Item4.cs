/*
 * Coin item: init places an animated gold coin as the item's first child. affect pays gold based
 * on Main's last hit count and flies that coin, plus extra copies, toward the gold counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Item4 : Item
{
    public GameObject goldPrefab;
    protected override void init()
    {
        GameObject gold = Instantiate(goldPrefab) as GameObject;
        gold.transform.parent = transform;
        gold.transform.localPosition = Vector3.zero;
        gold.animation.Play();
    }

    public override void affect()
    {
        base.affect();
        int multiple = Main.Instance.GoldMultiple;
        int combo = Main.Instance.lastHitNum;
        // Integer Random.Range leaves out its upper bound. Up to 3 hits gives 1 coin, 4 to 6 give
        // 2, 7 to 9 give 2 or 3, and more give 2 to 4. Gold added is coins times GoldMultiple, so
        // 3 coins at multiple 2 adds 6.
        if (combo <= 3)
        {
            combo = 1;
        }
        else if (combo <= 6)
        {
            combo = Random.Range(2, 3);
        }
        else if (combo <= 9)
        {
            combo = Random.Range(2, 4);
        }
        else
        {
            combo = Random.Range(2, 5);
        }
        Main.Instance.GoldAdd.addData(combo*multiple);
        Transform gold = transform.GetChild(0);
        gold.parent = null;
        // The child coin from init counts as one, so combo minus one new copies are spawned.
        combo--;
        gold.animation.Stop();
        gold.GetComponent<Item4Gold>().fly();
        for (int i = 0; i < combo; i ++ )
        {
            GameObject obj = Instantiate(goldPrefab) as GameObject;
            obj.transform.position = transform.position;
            obj.GetComponent<Item4Gold>().fly();
        }
        StartCoroutine(delayOver());
    }

    IEnumerator delayOver()
    {
        yield return new WaitForSeconds(0.1f);
    }

    public override void over()
    {
        Destroy(gameObject);
    }
}
