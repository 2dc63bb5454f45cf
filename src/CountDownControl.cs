/*
 * Keeps every CountDown in one list, counts each one down in LateUpdate and drops those marked for
 * removal; other code reaches the instance through share().
 */
using UnityEngine;
using System.Collections.Generic;

public class CountDownControl : MonoBehaviour {
//	加载 实体对象
	private static CountDownControl instanceCountDownControl;
	//集合 倒计时统一处理
	private List<CountDown> counts = new List<CountDown> ();
	// 暂存 待移除
	private List<CountDown> counts_remove = new List<CountDown> ();

	public CountDown creatCountDown(float sum_){
		CountDown countDownTemp=new CountDown (sum_);
		counts.Add (countDownTemp);
		return countDownTemp;
	}

	public CountDown getCountDownByTag(string tag_){
		if (tag_ == null) {
			return null;
		}
		// Returns the first timer whose tag matches; a null tag or no match gives null.
		foreach (CountDown item in counts) {
			if (item.CdTag != null && item.CdTag .Equals (tag_)) {
				return item;
			}
		}
		return null;
	}

	void Start () {
	}

	void LateUpdate () {

		if (counts != null && counts.Count > 0) {

			float deltaTimeTemp = Time.deltaTime;

			foreach (CountDown item in counts) {
				// Paused or finished timers are skipped; overshoot is clamped, so 0.3 left minus a
				// 0.5 frame gives 0.
				if (item.IsRun && item.CountDownCur > 0) {
					item.CountDownCur -= deltaTimeTemp;
					if(item.CountDownCur<0){
						item.CountDownCur = 0;
					}
				}

				if (item.IsRemove) {
					// Removal is deferred to a second list because removing from counts inside its
					// foreach would throw.
					counts_remove.Add (item);
				}
			}

			if (counts_remove != null && counts_remove.Count>0) {
				foreach (CountDown itemR in counts_remove) {
					if (itemR.IsRemove) {
						counts.Remove (itemR);
					}
				}
				Debug.LogError ("remove !!!");
				counts_remove.Clear ();
			}
		}
	}

	public static CountDownControl share(){
		// Null until some instance's Awake has run; a later instance replaces the earlier one.
		return instanceCountDownControl;
	}

	void Awake(){
		instanceCountDownControl = this;
	}
}
