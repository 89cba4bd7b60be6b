using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 行・列解放時のエフェクト（プール管理）
/// BlockManager の lineXReleaseEffect（行）と lineYReleaseEffect（列）の二つのテンプレートがあり、
/// それぞれのプールに BlockEffectManager.Start が複製を入れ、Block がテンプレートの Create で再生する
/// </summary>
public class LineReleaseEffect : BlockEffect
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
	/// プールから次のエフェクトを取り出し、ブロックの行（X）または列（Y）の中央で再生する
	/// </summary>
	public void Create(Block block)
	{
		// Draws from this template's own pool; the index advances even when block is null.
		LineReleaseEffect effect = Next(effectList, ref nextIndex);
		if (block != null && effect != null)
		{
			effect.Play(GetLinePosition(block));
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
		// The grid is indexed [y, x]: a row uses columns 0 and blockTotalX - 1, a column uses rows
		// 0 and blockTotalY - 1.
		Block first = rowFlag ? blockManager.blocks[block.indexY, 0] : blockManager.blocks[0, block.indexX];
		Block last = rowFlag ? blockManager.blocks[block.indexY, blockManager.blockTotalX - 1] : blockManager.blocks[blockManager.blockTotalY - 1, block.indexX];
		if (first == null || last == null)
		{
			return position;
		}
		// Ends at x -256 and 256 give center x 0; only one axis is replaced, and the other stays
		// at the block.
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
}
