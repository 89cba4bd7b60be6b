using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 敵ブロック撃破時の爆発エフェクト（プール管理）
/// BlockEffectManager.Start がプールを作り直し、BlockManager が Create で再生する
/// </summary>
public class EnemyExplosion : BlockEffect
{
	/// <summary>
	/// 生成済みエフェクトのプール（シーンをまたぐため BlockEffectManager.Start で毎回クリアされる）
	/// </summary>
	public static List<EnemyExplosion> effectList = new List<EnemyExplosion>();

	/// <summary>
	/// 複製元（アセット）
	/// </summary>
	public static EnemyExplosion original;

	/// <summary>
	/// 次に使うプールの番号（順番に使い回す）
	/// </summary>
	static int nextIndex;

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
	public static void Create(Block block)
	{
		EnemyExplosion effect = Next(effectList, ref nextIndex);
		if (block != null && effect != null)
		{
			effect.Play(block.transform.position);
		}
	}
}
