using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 行・列解放時のエフェクト（プール管理）
/// BlockManager の lineXReleaseEffect（行）と lineYReleaseEffect（列）の二つのテンプレートがあり、
/// それぞれのプールに BlockEffectManager.Start が複製を入れ、Block がテンプレートの Create で再生する
/// </summary>
public class LineReleaseEffect : MonoBehaviour
{
	/// <summary>
	/// 生成済みエフェクトのプール（テンプレート側のみ使用）
	/// </summary>
	public List<LineReleaseEffect> effectList = new List<LineReleaseEffect>();

	/// <summary>
	/// 次に使うプールの番号（順番に使い回す）
	/// </summary>
	int nextIndex;

	/// <summary>
	/// 再生時間（秒）
	/// </summary>
	const float lifeTime = 0.5f;

	/// <summary>
	/// 残り再生時間（0以下で非表示になる）
	/// </summary>
	float lifeTimer;

	/// <summary>
	/// プールから次のエフェクトを取り出し、ブロックの行（X）または列（Y）の中央で再生する
	/// </summary>
	public void Create(Block block)
	{
		if (block == null || effectList.Count == 0)
		{
			return;
		}
		Vector3 position = GetLinePosition(block);
		// 破棄済みのものは飛ばして順番に探す
		for (int i = 0; i < effectList.Count; i++)
		{
			LineReleaseEffect effect = effectList[nextIndex % effectList.Count];
			nextIndex = (nextIndex + 1) % effectList.Count;
			if (effect != null)
			{
				effect.Play(position);
				return;
			}
		}
	}

	/// <summary>
	/// 再生位置を求める
	/// 行テンプレートならブロックの行の両端の中点（高さはブロック）、
	/// 列テンプレートならブロックの列の両端の中点（横位置はブロック）
	/// </summary>
	Vector3 GetLinePosition(Block block)
	{
		Vector3 position = block.transform.position;
		BlockManager blockManager = block.blockManager;
		if (blockManager == null || blockManager.blocks == null)
		{
			return position;
		}
		// 行テンプレートかどうか（それ以外は列テンプレート）
		bool rowFlag = blockManager.lineXReleaseEffect == this;
		Block first = rowFlag ? blockManager.blocks[block.indexY, 0] : blockManager.blocks[0, block.indexX];
		Block last = rowFlag ? blockManager.blocks[block.indexY, blockManager.blockTotalX - 1] : blockManager.blocks[blockManager.blockTotalY - 1, block.indexX];
		if (first == null || last == null)
		{
			return position;
		}
		Vector3 center = (first.transform.position + last.transform.position) * 0.5f;
		if (rowFlag)
		{
			position.x = center.x;
		}
		else
		{
			position.y = center.y;
		}
		return position;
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
