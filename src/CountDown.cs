/*
 * Holds one countdown's total, remaining time, run flag, optional tag and removal mark;
 * CountDownControl advances it each frame and drops it once marked.
 */
using UnityEngine;

public class CountDown {

	/*
	 *  sum_ 设置倒计时的总时间
	 * */
	public CountDown (float sum_)
	{
		isRemove = false;
		isRun = true;

		countDownSum = sum_;
		countDownCur = sum_;
	}

	private string cdTag;
	public string CdTag {
		get {
			return cdTag;
		}
		set {
			cdTag = value;
		}
	}

	/*
	 *  重新计数
	*/ 
	public void restart(){
		// Only resets the remaining time; the run and removal flags are left as they are.
		countDownCur = countDownSum;
	}

	private bool isRun;
	public bool IsRun {
		get {
			return isRun;
		}
		set {
			isRun = value;
		}
	}

	private float countDownSum;
	public float CountDownSum {
		get {
			return countDownSum;
		}
	}

	private float countDownCur;
	public float CountDownCur {
		get {
			return countDownCur;
		}
		set {
			countDownCur = value;
		}
	}

	/*
	 * 获得 进度 countDownCur / countDownSum
	 * */
	public float CountDownPro(){
		if (countDownSum != 0)
		{
			// Example: 3 remaining of 10 gives 0.3; results are clamped to the 0 to 1 range.
			float countDownPro = countDownCur / countDownSum;
			if (countDownPro > 1f) {
				return 1f;
			} else if (countDownPro < 0) {
				return 0f;
			} else {
				return countDownPro;
			}
		} else {
			Debug.LogError ("CountDown : countDownSum is error !!");
			// With a zero total the raw remaining time is returned, so the result may fall outside
			// 0 to 1.
			return countDownCur;
		}
	}

	private bool isRemove;
	public bool IsRemove {
		get {
			return isRemove;
		}
	}

	/*
	 * 移除
	*/
	public void removeCountDown(){
		isRemove = true;
	}
}
