using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 同色解放（レインボー）とクリア誘導解放時のエフェクト（プール管理）
/// BlockManager に設定されたテンプレートのプールに BlockEffectManager.Start が複製を入れ、
/// Block がテンプレートの Create で再生する
/// </summary>
public class RainbowBlockEffect : BlockEffect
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
	protected override float lifeTime
	{
		get { return 1f; }
	}

	/// <summary>
	/// プールから次のエフェクトを取り出し、ブロックの位置で再生する
	/// </summary>
	public void Create(Block block)
	{
		RainbowBlockEffect effect = Next(effectList, ref nextIndex);
		if (block != null && effect != null)
		{
			effect.Play(block.transform.position);
		}
	}
}
