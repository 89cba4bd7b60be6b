using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステージ選択画面のステージアイコン
/// StageSelectManager が複製して通しステージ番号（"000"形式）の名前を付け、Init で表示を設定する
/// タップされると StageSelectManager にステージを選ばせてレディーウィンドウを開く
/// </summary>
public class StageIcon : MonoBehaviour
{
	/// <summary>
	/// ロックアイコン（未解放のステージで表示）
	/// </summary>
	public UISprite lockIcon;

	/// <summary>
	/// ステージのアイコン（解放済みのステージで表示）
	/// </summary>
	public UISprite sprite;

	/// <summary>
	/// ステージ番号を表示するラベル
	/// </summary>
	public UILabel numberLabel;

	/// <summary>
	/// 獲得した星（獲得数だけ表示）
	/// </summary>
	public List<UISprite> starSprites = new List<UISprite>();

	/// <summary>
	/// このアイコンのステージ番号（1始まり、名前から取得）
	/// </summary>
	int stageNumber;

	/// <summary>
	/// 名前のステージ番号から表示を初期化する
	/// </summary>
	public void Init()
	{
		int.TryParse(name, out stageNumber);

		// ステージ番号
		if (numberLabel != null)
		{
			numberLabel.text = stageNumber.ToString();
		}

		// 星の数（クリア済みのステージのみ）
		List<int> stars = WorldManager.GetStageStars();
		int starTotal = 0;
		if (stars != null && stageNumber >= 1 && stageNumber <= stars.Count)
		{
			starTotal = stars[stageNumber - 1];
		}
		for (int i = 0; i < starSprites.Count; i++)
		{
			if (starSprites[i] != null)
			{
				starSprites[i].gameObject.SetActive(i < starTotal);
			}
		}

		// ロック（クリア数＋1より先のステージはロック）
		bool lockFlag = IsLocked();
		lockIcon.gameObject.SetActive(lockFlag);
		sprite.gameObject.SetActive(!lockFlag);
	}

	/// <summary>
	/// 未解放のステージ、またはこのモードにないステージかどうか
	/// </summary>
	bool IsLocked()
	{
		return stageNumber > WorldManager.GetStageStarsCount() + 1 || stageNumber > WorldManager.GetStageTotal();
	}

	/// <summary>
	/// タップ時：ステージを選んでレディーウィンドウを開く
	/// </summary>
	void OnClick()
	{
		if (IsLocked())
		{
			return;
		}
		StageSelectManager stageSelectManager = FindObjectOfType(typeof(StageSelectManager)) as StageSelectManager;
		if (stageSelectManager == null)
		{
			return;
		}
		// ステージ番号の設定は StageSelectManager に任せる（TouchMessage と同じくメッセージで送る）
		stageSelectManager.gameObject.SendMessage("SetCameraTargetIcon", name);
		// クリア済みのステージなら宝箱は開いた状態で表示
		stageSelectManager.OpenReadyWindow(stageNumber <= WorldManager.GetStageStarsCount());
	}
}
