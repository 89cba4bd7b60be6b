using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ブロックエフェクトの共通部分
/// プールから順番に取り出したエフェクトを指定位置で再生し、再生時間が過ぎたら非表示にする
/// </summary>
public class BlockEffect : MonoBehaviour
{
	/// <summary>
	/// 残り再生時間（0以下で非表示になる）
	/// </summary>
	float lifeTimer;

	/// <summary>
	/// 再生時間（秒）
	/// </summary>
	protected virtual float lifeTime
	{
		get { return 0.5f; }
	}

	/// <summary>
	/// プールから次のエフェクトを順番に取り出す（破棄済みのものは飛ばす）。なければnull
	/// </summary>
	protected static T Next<T>(List<T> effectList, ref int nextIndex) where T : BlockEffect
	{
		// At most Count tries, so an all-destroyed pool gives null; an empty pool skips the loop,
		// so there is no modulo by zero.
		for (int i = 0; i < effectList.Count; i++)
		{
			T effect = effectList[nextIndex % effectList.Count];
			// With 3 entries, nextIndex 2 takes entry 2 and wraps to 0.
			nextIndex = (nextIndex + 1) % effectList.Count;
			if (effect != null)
			{
				return effect;
			}
		}
		return null;
	}

	/// <summary>
	/// 指定位置に移動して再生
	/// </summary>
	protected void Play(Vector3 position)
	{
		transform.position = position;
		// The timer is set before activating, so the next Update does not hide the effect at once.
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
		// 再生時間が過ぎたら（待機中のものも含めて）非表示にする
		lifeTimer -= Time.deltaTime;
		if (lifeTimer <= 0)
		{
			gameObject.SetActive(false);
		}
	}
}
