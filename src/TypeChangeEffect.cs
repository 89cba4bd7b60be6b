using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ブロックのタイプ変更時のエフェクト（プール管理）
/// BlockEffectManager.Start がプールを作り直し、Block / BlockManager が Create で再生する
/// </summary>
public class TypeChangeEffect : BlockEffect
{
	/// <summary>
	/// 生成済みエフェクトのプール（シーンをまたぐため BlockEffectManager.Start で毎回クリアされる）
	/// </summary>
	public static List<TypeChangeEffect> effectList = new List<TypeChangeEffect>();

	/// <summary>
	/// 複製元（アセット）
	/// </summary>
	public static TypeChangeEffect original;

	/// <summary>
	/// 次に使うプールの番号（順番に使い回す）
	/// </summary>
	static int nextIndex;

	/// <summary>
	/// プールから次のエフェクトを取り出し、ブロックの位置で再生する
	/// </summary>
	public static void Create(Block block)
	{
		TypeChangeEffect effect = Next(effectList, ref nextIndex);
		if (block != null && effect != null)
		{
			effect.Play(block.transform.position);
		}
	}
}
