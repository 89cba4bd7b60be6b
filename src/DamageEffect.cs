using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ライフが残っているブロックに攻撃が当たった時のエフェクト（プール管理）
/// BlockManager に設定されたテンプレートのプールに BlockEffectManager.Start が複製を入れ、
/// Block / BlockManager がテンプレートの Create で再生する
/// </summary>
public class DamageEffect : BlockEffect
{
	/// <summary>
	/// 生成済みエフェクトのプール（テンプレート側のみ使用）
	/// </summary>
	public List<DamageEffect> effectList = new List<DamageEffect>();

	/// <summary>
	/// 次に使うプールの番号（順番に使い回す）
	/// </summary>
	int nextIndex;

	/// <summary>
	/// プールから次のエフェクトを取り出し、ブロックの位置で再生する
	/// </summary>
	public void Create(Block block)
	{
		DamageEffect effect = Next(effectList, ref nextIndex);
		if (block != null && effect != null)
		{
			effect.Play(block.transform.position);
		}
	}
}
