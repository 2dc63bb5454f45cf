/*
 * Freeze item: init moves the item's own particle effect onto the host cell. When triggered, it
 * plays its ice effects, and delayOver then locks and rocks up to eight cells around the host.
 * After the rock animation those cells are removed from the matrix and the board falls. While the
 * item is detached, LateUpdate slows cell falling and production and forces wish cells on every
 * frame. After duration seconds the item is destroyed, and OnDestroy hides the snow and sets the
 * ratios back to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Item2 : Item
{
    public GameObject fish;
    public GameObject lit;
    public GameObject ice;
    public GameObject ps0;
    public float fallSpeedRatio = 0.2f;
    public float duration = 10;
    protected override void init()
    {
        
        // The host's current effect is destroyed and replaced by this item's effect, which is
        // reparented to the host cell so it moves with it.
        Destroy(host.ps0.gameObject);
        host.ps0 = ps0.particleSystem;
        ps0.transform.parent = host.transform;
        host.ps0.renderer.sortingLayerName = "Live";
        host.ps0.Play();
    }
    public override void affect()
    {
        base.affect();
        host.IsTemp = true;
        transform.parent = null;
        animator.enabled = false;
        fish.SetActive(false);
        lit.SetActive(true);
        lit.animation.Play();
        ice.SetActive(true);
        ice.renderer.sortingLayerName = "FX";
        ice.renderer.sortingOrder = 10;
        ice.particleSystem.Play();
        StartCoroutine(delayOver());
        Main.Instance.showSnow();
        Main.Instance.setSpecialLightAnimBecauseItem2();
        if (Main.Instance.soundEnable)
        {
            audio.Play();
        }    
    }

    IEnumerator<WaitForSeconds> delayOver()
    {
        // Gathers the four edge neighbours and the four diagonals, skipping positions outside the
        // grid, empty slots and cells already locked by another effect.
        LinkedList<Cell> list = new LinkedList<Cell>();
        
        Cell[,] cells = CellMaster.Instance.CellMatrix;

        int i = host.RowIndex;
        int j = host.ColIndex;
        int row = CellMaster.Instance.totalRow;
        int col = CellMaster.Instance.totalCol;

        if (i - 1 >= 0 && cells[i - 1, j] != null && !cells[i - 1, j].DeathLock)
        {
            list.AddLast(cells[i - 1, j]);
        }
        if (i + 1 < row && cells[i + 1, j] != null && !cells[i + 1, j].DeathLock)
        {
            list.AddLast(cells[i + 1, j]);
        }
        if (j - 1 >= 0 && cells[i, j - 1] != null && !cells[i, j - 1].DeathLock)
        {
            list.AddLast(cells[i, j - 1]);
        }
        if (j + 1 < col && cells[i, j + 1] != null && !cells[i, j + 1].DeathLock)
        {
            list.AddLast(cells[i, j + 1]);
        }

        if (i-1>=0&&j-1>=0 && cells[i - 1, j - 1] != null && !cells[i-1, j - 1].DeathLock)
        {
            list.AddLast(cells[i - 1, j - 1]);
        }
        if (i - 1 >= 0 && j + 1 < col && cells[i -1, j + 1] != null && !cells[i - 1, j + 1].DeathLock)
        {
            list.AddLast(cells[i - 1, j + 1]);
        }
        if (i + 1 < row && j - 1 >= 0 && cells[i + 1, j - 1] != null && !cells[i + 1, j - 1].DeathLock)
        {
            list.AddLast(cells[i + 1, j - 1]);
        }
        if (i + 1 < row && j + 1 < col && cells[i + 1, j + 1] != null && !cells[i + 1, j + 1].DeathLock)
        {
            list.AddLast(cells[i + 1, j + 1]);
        }

        // dur ends up as the last collected cell's rock time. With no neighbours it stays 0, and
        // removal happens at once.
        float dur = 0;
        foreach (Cell cell in list)
        {
            dur = cell.rockAnim();
            cell.DeathLock = true;
        }

        yield return new WaitForSeconds(dur);

        CellMaster cm = CellMaster.Instance;
        if (cm.chipEnable)
        {
            cm.chipFX.show(list);
        }
        foreach (Cell cell in list)
        {
            cell.fxShow();
            // Cells that carry an item are destroyed rather than recycled; in both cases the
            // matrix slot is cleared.
            if (cell.curItem != null)
            {
                Destroy(cell.gameObject);
            }
            else
            {
                cm.recycleCell(cell);
            }        
            cells[cell.RowIndex, cell.ColIndex] = null;
        }
        cm.MergeDirty = true;
        cm.fall();

        // The total life stays at duration: with the default 10 and a 0.5 s rock, the item waits
        // another 9.5 s before over.
        yield return new WaitForSeconds(duration - dur);
        over();
    }

    void LateUpdate()
    {
        // The parent is null only after affect detaches the item, so the slowdown runs from the
        // trigger until destruction. The values are rewritten every frame so they hold until
        // OnDestroy resets them.
        if (transform.parent == null)
        {
            CellMaster cm= CellMaster.Instance;
            cm.cellFallSpeedRatio = fallSpeedRatio;
            cm.produceSpeedRatio = fallSpeedRatio;
            cm.forceProduceWishCell = true;
        }
    }

    public override void over()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        Main.Instance.hideSnow();
        CellMaster cm = CellMaster.Instance;
        cm.cellFallSpeedRatio = 1;
        cm.produceSpeedRatio = 1;
        cm.forceProduceWishCell = false;
    }
}
