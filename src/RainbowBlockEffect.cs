using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 同色解放（レインボー）とクリア誘導解放時のエフェクト（プール管理）
/// BlockManager に設定されたテンプレートのプールに BlockEffectManager.Start が複製を入れ、
/// Block がテンプレートの Create で再生する
/// </summary>
public class RainbowBlockEffect : MonoBehaviour
{
	/// <summary>
	/// 生成済みエフェクトのプール（テンプレート側のみ使用）
	/// </summary>
	public List<RainbowBlockEffect> effectList = new List<RainbowBlockEffect>();

	/// <summary>
	/// 次に使うプールの番号（順番に使い回す）
	/// </summary>
	int nextIndex;

	/// <summary>
	/// 再生時間（秒）
	/// </summary>
	const float lifeTime = 1f;

	/// <summary>
	/// 残り再生時間（0以下で非表示になる）
	/// </summary>
	float lifeTimer;

	/// <summary>
	/// プールから次のエフェクトを取り出し、ブロックの位置で再生する
	/// </summary>
	public void Create(Block block)
	{
		if (block == null || effectList.Count == 0)
		{
			return;
		}
		// 破棄済みのものは飛ばして順番に探す
		for (int i = 0; i < effectList.Count; i++)
		{
			RainbowBlockEffect effect = effectList[nextIndex % effectList.Count];
			nextIndex = (nextIndex + 1) % effectList.Count;
			if (effect != null)
			{
				effect.Play(block.transform.position);
				return;
			}
		}
	}

	/// <summary>
	/// 指定位置に移動して再生
	/// </summary>
	void Play(Vector3 position)
	{
		transform.position = position;
		lifeTimer = lifeTime;
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		ParticleSystem particle = GetComponent<ParticleSystem>();
		if (particle != null)
		{
			particle.Play();
		}
	}

	void Update()
	{
		// 再生時間が過ぎたら（待機中のものやテンプレートも含めて）非表示にする
		lifeTimer -= Time.deltaTime;
		if (lifeTimer <= 0)
		{
			gameObject.SetActive(false);
		}
	}
}
