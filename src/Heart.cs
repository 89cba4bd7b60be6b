using UnityEngine;

/// <summary>
/// ステージ選択画面のハート（ライフ消費）演出
/// PlayAnimation でハートを弾ませ、終了時に指定オブジェクトへメソッド名を SendMessage する
/// </summary>
public class Heart : MonoBehaviour
{
	/// <summary>
	/// 演出時間（秒）
	/// </summary>
	const float animationTime = 0.6f;

	/// <summary>
	/// 演出中の拡大率の最大（元の大きさに対する割合）
	/// </summary>
	const float scaleMax = 1.5f;

	/// <summary>
	/// 演出終了時に通知するオブジェクト
	/// </summary>
	GameObject target;

	/// <summary>
	/// 演出終了時に通知するメソッド名
	/// </summary>
	string methodName;

	/// <summary>
	/// 演出の経過時間
	/// </summary>
	float animationTimer;

	/// <summary>
	/// 演出中かどうか
	/// </summary>
	bool playFlag;

	/// <summary>
	/// 演出前の大きさ
	/// </summary>
	Vector3 baseScale;

	/// <summary>
	/// 演出を開始する（演出中の再呼び出しは無視して二重にライフを消費しない）
	/// </summary>
	public void PlayAnimation(GameObject target, string methodName)
	{
		if (playFlag)
		{
			return;
		}
		this.target = target;
		this.methodName = methodName;
		animationTimer = 0;
		baseScale = transform.localScale;
		playFlag = true;
		// 非表示なら表示して Update を動かす
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
	}

	void Update()
	{
		if (!playFlag)
		{
			return;
		}
		animationTimer += Time.deltaTime;
		if (animationTimer < animationTime)
		{
			// 前半で膨らみ、後半で元の大きさに戻る
			float rate = Mathf.Sin(animationTimer / animationTime * Mathf.PI);
			transform.localScale = baseScale * (1 + (scaleMax - 1) * rate);
			return;
		}
		// 終了：大きさを戻して通知
		transform.localScale = baseScale;
		playFlag = false;
		if (target != null && !string.IsNullOrEmpty(methodName))
		{
			target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
