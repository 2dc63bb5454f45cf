/*
 * Drives a cell thrown by Item3: on start it credits Main with the cell's ID, unless the cell
 * holds an item. It then waits a random time between lifetime.x and lifetime.y, rocks and kills
 * the cell, and shows chip and cell effects once the rock ends. Finally it destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Item3_Cell : MonoBehaviour
{
    public Vector2 lifetime;
    void Start()
    {
        StartCoroutine(explosion());
    }

    IEnumerator<WaitForSeconds> explosion()
    {
        Cell cell=GetComponent<Cell>();
        if (cell.curItem == null)
        {
            Main.Instance.apply(cell.ID, 1, cell.transform.position);
        }
        yield return new WaitForSeconds(Random.Range(lifetime.x, lifetime.y));
        CellMaster cm=CellMaster.Instance;
        float dur = cell.rockAnim();
        cm.killOneCell(cell.ID);
        yield return new WaitForSeconds(dur);
        if (cm.chipEnable)
        {
            LinkedList<Cell> list = new LinkedList<Cell>();
            list.AddFirst(cell);
            cm.chipFX.show(list);
        }
        cell.fxShow();
        Destroy(gameObject);
    }
}
