/*
 * Runs the pre-game countdown: it resets four demo cells and plays an animation whose phases call
 * timeAnim to burst each cell. If ban is set it starts the game at once and skips all of this.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartTimer : MonoBehaviour 
{
	public bool ban;
	public Cell[] cells;
	public int[] fxLevel;

	public dfPanel tutorial;

	public dfTweenGroup start_cooldown;

	void Start () 
	{
		if (ban)
		{
			timeEnd();
			return;
		}

		// Uses the first four entries, so cells and fxLevel need at least four.
		for(int i = 0; i < 4; i++)
		{
			Cell cell = cells[i];
			cell.init();
			cell.transform.localPosition = Vector3.zero;
			cell.setSpecialBecauseItem3();
		}

		cells[0].change(2, false);
		cells[1].change(1, false);
		cells[2].change(0, false);
		cells[3].change(3, false);
		
		if (tutorial != null && GameConfig.getTutorial() == 1) { tutorial.Show(); return; } // the tutorial pages first: their start button (startGameFromTutorial) calls ready()
		ready();
	}
	
	public void timeEnd()
	{
		Main.Instance.startGame();
	}

	public void ready()
	{
		animation.Play();

		start_cooldown.Play();
	}

	LinkedList<Cell> list = new LinkedList<Cell>();

	public void timeAnim(int phase)
	{
		// phase counts from 1, so phase 1 uses cells[0] and fxLevel[0].
		Cell cell = cells[phase - 1];
		int level = fxLevel[phase - 1];
		if(CellMaster.Instance.chipEnable)
		{
			for(int i = 0; i < level; i++)
			{
				list.AddLast(cell);
			}
			CellMaster.Instance.chipFX.show(list);
			// The cell is queued level times, giving a stronger chip burst for higher levels, and
			// the list is cleared for reuse.
			list.Clear();
		}
		cell.fxShow();
		Destroy(cell.gameObject);
	}

	private void playFightMusic()
	{
		if(GameConfig.IsCanPlayMusic)
		{
			this.GetComponent<AudioSource>().Play();
		}
	}
}
