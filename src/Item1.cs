/*
 * When triggered, this item splits its fish into two halves that slide 20 units left and right.
 * Each half drags along every stable, unlocked cell its collider touches, and DeathLock makes sure
 * a cell is taken only once. When the item is destroyed after the slide, those cells are cleared
 * from the matrix and destroyed, and then the board is told to fall.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Item1 : Item
{
    public GameObject fish;
    public GameObject fish0;
    public GameObject fish1;
    public float moveSpeed=20;
    float time;
    LinkedList<Cell> list=new LinkedList<Cell>();
    protected override void init()
    {
         
    }
    public override void affect()
    {
        base.affect();
        host.IsTemp = true;
        transform.parent = null;
        animator.enabled = false;
        fish.SetActive(false);
        fish0.SetActive(true);
        fish0.animation.Play();
        fish1.SetActive(true);
        fish1.animation.Play();
        // Slide time is distance over speed, so the default 20 / 20 gives one second. The same
        // time drives the dragged cells and delayOver.
        time = 20 / moveSpeed;
        LeanTween.moveLocalX(fish0, 20, time);
        LeanTween.moveLocalX(fish1, -20, time);
        StartCoroutine(delayOver());
        if (Main.Instance.soundEnable)
        {
            audio.Play();
        }
    }

    public override void over()
    {
        Destroy(gameObject);
    }

    IEnumerator<WaitForSeconds> delayOver()
    {
        yield return new WaitForSeconds(time);
        over();
    }

    public void collideCell(Cell cell, float dir)
    {
        if (!cell.Stable || cell.DeathLock)
        {
            return;
        }
        cell.DeathLock = true;
        list.AddLast(cell);
        LeanTween.moveLocalX(cell.gameObject, 20 * dir, time);
    }

    void OnDestroy()
    {
        foreach(Cell cell in list)
        {
            if (cell != null)
            {
                CellMaster.Instance.CellMatrix[cell.RowIndex, cell.ColIndex] = null;
                Destroy(cell.gameObject);
            }
        }
        CellMaster.Instance.fall();
    }
}
