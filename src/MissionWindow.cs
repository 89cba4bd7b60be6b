using UnityEngine;
using System.Text;

/// <summary>
/// ステージ開始時のミッション表示ウィンドウ
/// StageModeManager が用意したミッション（残り回数・色ノルマ・クリアブロック・プレート・動くブロック）を
/// ラベルに並べて表示し、一定時間後かタップで閉じる（盤面の操作は止めない）
/// </summary>
public class MissionWindow : MonoBehaviour
{
	/// <summary>
	/// ミッション内容を表示するラベル
	/// </summary>
	public UILabel missionLabel;

	/// <summary>
	/// 表示時間（秒）
	/// </summary>
	const float displayTime = 2.5f;

	/// <summary>
	/// 残り表示時間（0以下で閉じる）
	/// </summary>
	float closeTimer;

	/// <summary>
	/// ミッションを表示する（トークイベント終了時に呼ばれる）
	/// </summary>
	public void Open()
	{
		if (missionLabel != null)
		{
			missionLabel.text = CreateMissionText();
		}
		// Reopening while shown restarts the full 2.5 seconds.
		closeTimer = displayTime;
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// ミッション内容の文字列を作る
	/// </summary>
	string CreateMissionText()
	{
		// Looked up on every Open, so the counts are those of that moment; without a manager only
		// the heading shows.
		StageModeManager stageModeManager = FindObjectOfType(typeof(StageModeManager)) as StageModeManager;
		// Any other country value gets the English text.
		bool jp = Global.country == "JP";
		StringBuilder text = new StringBuilder();
		text.Append(jp ? "ミッション" : "Mission");
		if (stageModeManager == null)
		{
			return text.ToString();
		}
		// 残り回数
		text.Append("\n").Append(jp ? "回数 " : "Moves ").Append(stageModeManager.restTouchTotal);
		BlockManager blockManager = stageModeManager.blockManager;
		// 色ノルマ（0の色は表示しない）
		for (int i = 0; i < stageModeManager.colorRestTotals.Count; i++)
		{
			// Colors are numbered from 1: index 0 shows as color 1.
			if (stageModeManager.colorRestTotals[i] > 0)
			{
				text.Append("\n").Append(jp ? "色" + (i + 1) + "ブロック x" : "Color " + (i + 1) + " x").Append(stageModeManager.colorRestTotals[i]);
			}
		}
		if (blockManager != null)
		{
			// クリアブロック（下まで落とす）
			AppendCount(text, jp ? "チェックブロックA" : "Check block A", blockManager.clearBlockATotal);
			AppendCount(text, jp ? "チェックブロックB" : "Check block B", blockManager.clearBlockBTotal);
			AppendCount(text, jp ? "チェックブロックC" : "Check block C", blockManager.clearBlockCTotal);
			// プレート
			AppendCount(text, jp ? "プレート" : "Plate", blockManager.plateTotal);
			// 動くブロック
			AppendCount(text, jp ? "動くブロック" : "Enemy", blockManager.enemyTotal);
		}
		return text.ToString();
	}

	/// <summary>
	/// 残数が0より大きい項目だけ一行追加する
	/// </summary>
	static void AppendCount(StringBuilder text, string name, int count)
	{
		if (count > 0)
		{
			text.Append("\n").Append(name).Append(" x").Append(count);
		}
	}

	/// <summary>
	/// タップで閉じる
	/// </summary>
	void OnClick()
	{
		Close();
	}

	void Update()
	{
		// 表示時間が過ぎたら（開いていない場合も）閉じる
		closeTimer -= Time.deltaTime;
		// Update runs only while the object is active, so Close both hides the window and stops
		// the countdown.
		if (closeTimer <= 0)
		{
			Close();
		}
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	void Close()
	{
		// Cleared so that a tap close and a time-out leave the same timer.
		closeTimer = 0;
		gameObject.SetActive(false);
	}
}
