/*
 * Trigger on a child of a cell: it records a same-ID cell entering on its side as the host's
 * neighbour and clears that link when the cell leaves.
 */
using UnityEngine;

//邻居碰撞检测器
public sealed class CellNeighborMonitor : MonoBehaviour
{
    //监控器对应的方向序号 0->top/1->bottom/2->left/3->right
    public int neighborIndex;
    public bool flank = false;
    private Cell host;

    private void Start()
    {
        host = transform.parent.GetComponent<Cell>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Cell cell = other.transform.parent.GetComponent<Cell>();
        if (cell.ID == host.ID)
        {
            if (flank)
            {
                // && binds tighter than ||: flank monitors link on a matching Stable state and
                // speed, or on a shared row.
                if (cell.Stable == host.Stable && cell.moveSpeed == host.moveSpeed || cell.RowIndex == host.RowIndex)
                {
                    host.storeNeighbor(this.neighborIndex, cell);
                }
            }
            else
            {
                host.storeNeighbor(this.neighborIndex, cell);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (host.storeNeiCells[this.neighborIndex] == other.transform.parent.GetComponent<Cell>())
            host.storeNeighbor(this.neighborIndex, null);
    }
}
