using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ブロック解放時のエフェクト（プール管理）
/// BlockEffectManager.Start がプールを作り直し、Block / BlockManager が Create で再生する
/// </summary>
public class ReleaseEffect : BlockEffect
{
	/// <summary>
	/// 生成済みエフェクトのプール（シーンをまたぐため BlockEffectManager.Start で毎回クリアされる）
	/// </summary>
	public static List<ReleaseEffect> effectList = new List<ReleaseEffect>();

	/// <summary>
	/// 複製元（アセット）
	/// </summary>
	public static ReleaseEffect original;

	/// <summary>
	/// 次に使うプールの番号（順番に使い回す）
	/// </summary>
	static int nextIndex;

	/// <summary>
	/// プールから次のエフェクトを取り出し、ブロックの位置で再生する
	/// </summary>
	public static void Create(Block block)
	{
		ReleaseEffect effect = Next(effectList, ref nextIndex);
		if (block != null && effect != null)
		{
			effect.Play(block.transform.position);
		}
	}
}
