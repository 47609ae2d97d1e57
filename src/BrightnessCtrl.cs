using UnityEngine;
using UnityEngine.UI;

public class BrightnessCtrl {
	/// <summary>
	/// 輝度調整用変数  0～100で値指定
	/// </summary>
	private float mBrightnessValue = 100f;

	/// <summary>
	/// 輝度値の設定
	/// </summary>
	public void SetBrightnessValue(float value){
		mBrightnessValue = value;
	}

	/// <summary>
	/// 現状の輝度値
	/// </summary>
	public float GetBrightnessValue(){
		return mBrightnessValue;
	}

	/// <summary>
	/// 現状の輝度を反映した白BG用の色
	/// </summary>
	public Color GetBrightnessColor(){
		var min = 0.2f;
		var max = 1.0f;
		// Maps 0–100 linearly onto grey 0.2–1.0, so 0 gives 0.2 and 50 gives 0.6; values outside
		// 0–100 are not clamped.
		var d = min + (max - min)*mBrightnessValue/100f;
		return new Color (d,d,d,1f);
	}
}
