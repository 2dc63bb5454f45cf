/*
 * Registers cloned cells with the tutorial in creation order: the first becomes cp0, the second
 * cp1, and the counter stops rising at four.
 */
using UnityEngine;

public class CellPoss : MonoBehaviour {

	private TutorialMaster fla;
	void Start () {
	
		fla = GameObject.FindWithTag ("tutorials").GetComponent<TutorialMaster>();
		if (gameObject.name == "Cell(Clone)" && fla.cellCounts<=3) {
			fla.cellCounts++;
				if (fla.cellCounts == 1) {
						fla.cp0 = this;
				} else if (fla.cellCounts == 2) {
						fla.cp1 = this;
				}
					}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
