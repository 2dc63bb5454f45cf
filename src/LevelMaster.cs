/*
 * Scales difficulty over play time: each frame, unless paused or in settings, it advances a clock,
 * samples the curves at that time, clamps each result and writes it into the CellMaster's
 * generation settings; reset restarts from time zero.
 */
using UnityEngine;

public sealed class LevelMaster : MonoBehaviour {

	public AnimationCurve produceInterval;
	public AnimationCurve cellSpeed;
	public AnimationCurve mainColorProb;
	public AnimationCurve mainColorShapeProb0;
	public AnimationCurve offColorShapeProb0;

	private Main main;
	private CellMaster cm;
	private float clock;

	void Start() {
		main = Main.Instance;
		cm = CellMaster.Instance;
		
		clock = 0;
	}

	public void reset() {
		clock = 0;
	}

	void LateUpdate() {
		// The clock freezes here, so curves resume where they stopped.
		if (main.pausing || main.setting)
			return;
		clock += Time.deltaTime;

		//cell generator
		cm.produceInterval = Mathf.Clamp (produceInterval.Evaluate (clock), 0.1f, 100);

		//cell speed
		cm.cellSpeed = Mathf.Clamp (cellSpeed.Evaluate (clock), 0, 100);

		//color probability
		cm.mainColorProb = Mathf.Clamp01 (mainColorProb.Evaluate (clock));
		cm.mainColorShapeProb0 = Mathf.Clamp (mainColorShapeProb0.Evaluate (clock), 0, 0.7f);
		cm.offColorShapeProb0 = Mathf.Clamp (offColorShapeProb0.Evaluate (clock), 0, 0.9f);
	}


}
