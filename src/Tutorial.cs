/*
 * Runs per-stage tutorial guidance. Init resets the per-frame routine and, in Normal mode, calls
 * each stage initializer; each one returns at once unless StageData.stageNumber matches its stage
 * (1, 2, 7 or 10). The matching initializer sets the message text, points updateFunc at its
 * per-frame routine and registers callbacks with blockManager or stageModeManager by method name.
 * Guidance lifts chosen sprites to a higher depth and puts them back when the player dismisses the
 * message. The stage 1, 2 and 7 clear callbacks send a one-time action report to a server.
 */
using UnityEngine;
using System;

public class Tutorial : MonoBehaviour {
	
	public StageModeManager stageModeManager;
	public BlockManager blockManager;
	public MessageWindow messageWindow;
	public GameObject fillter;
	private Vector3 vecTemp;
	/// <summary>
	/// Counts finished combos on stage 1; once one combo has finished, the hint guidance stops.
	/// </summary>
	private int comboFinishCount;
	/// <summary>
	/// Set by an initializer so that the next update raises highlight depths once rather than every
	/// frame.
	/// </summary>
	private bool highlightPending;
	
	private ObveZa.MonoBehaviour.WWW.Json.JsonOperation operation;
	
	/// <summary>
	/// Points the delegate at an empty routine, so Update never calls a null delegate before Init
	/// runs.
	/// </summary>
	void Start () {
		updateFunc = UpdateDummy;
	}
	
	/// <summary>
	/// Resetting updateFunc and closing the window first means a stage without a tutorial shows
	/// nothing.
	/// </summary>
	public void Init () {
		updateFunc = UpdateDummy;
		messageWindow.openFlag = false;
		if(WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			InitTutorial001();
			InitTutorial002();
			InitTutorial003();
			InitTutorial004();
		}
	}
	
	/// <summary>
	/// The per-frame tutorial routine chosen by the stage initializer; Update calls it on every
	/// frame.
	/// </summary>
	private Action updateFunc;
	void Update () {
		updateFunc();
	}
	
	private void UpdateDummy () {
		
	}
	
	//---------------------ステージ１--------------------------------
	private void InitTutorial001() {
		if(StageData.stageNumber != 1)
		{
			return;
		}
		updateFunc = UpdateTutorial001;
		messageWindow.openFlag = true;
		// Japanese text is shown only when Global.country is "JP"; every other country gets
		// English.
		messageWindow.text = Global.country == "JP" ? "敵が倒れるまで\n色を3つそろえよう" : "Line up 3 marks.";
		
		// A very short hint time makes the hint appear almost at once; UpdateTutorial001 sets it
		// back to 5 after the first combo.
		blockManager.hintTime = 0.1f;
		// These callbacks are named by strings, so renaming the methods below also means updating
		// these strings.
		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject,"JudgeTimingTutorial001",string.Empty));
		blockManager.comboFinishCallMethodList.Add(new CallMethod(gameObject,"ComboFinishTutorial001",string.Empty));
		stageModeManager.clearCallMethodList.Add(new CallMethod(gameObject,"FinishTutorial001",string.Empty));
	}
	
	private void UpdateTutorial001 () {
		if(stageModeManager.resultFlag)
		{
			return;
		}
		// After the first combo the tutorial's job is done, so the hint time goes back to normal
		// and the highlighting stops.
		if(comboFinishCount >= 1){
			blockManager.hintTime = 5;
			return;
		}
		
		if(blockManager.hintBlockA != null)
		{
			// Depth 20 draws the hinted pair and the hint mark above the other pieces.
			blockManager.hintBlockA.sprite.depth = 20;
			blockManager.hintBlockB.sprite.depth = 20;
			blockManager.hintMark.depth = 20;
		}
		
		//消えたブロック数が０で連鎖数が０のとき
		if (blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
			messageWindow.openFlag = true;
		}
	}
	
	
	private void InitUpdateTutorial001_02() {
		if(stageModeManager.resultFlag)
		{
			return;
		}
		messageWindow.openFlag = true;
		messageWindow.text = Global.country == "JP" ? "後ろのパネルを壊そう" : "Break the background panel.";
		highlightPending = true;
	}
	
	private void UpdateTutorial001_02 () 
	{
		if(highlightPending)
		{
			for(int i = 0 ; i < blockManager.blockTotalY ; i++)
			{
				for(int j = 0 ; j < blockManager.blockTotalX ; j++)
				{
					// Only cells that still have a background panel are lifted: the block is set
					// to 21 and its panel to 20, so the panel stays just below its block.
					if(blockManager.blocks[i,j].plateLife > 0)
					{
						blockManager.blocks[i,j].sprite.depth = 21;
						blockManager.blocks[i,j].plateSprite.depth = 20;
					}
				}
			}
			highlightPending = false;
		}
		// The first click while the message is open dismisses it and puts panel cells back to 0
		// and -1.
		if(messageWindow.openFlag && Input.GetMouseButtonDown(0))
		{
			messageWindow.openFlag = false;
			for(int i = 0 ; i < blockManager.blockTotalY ; i++)
			{
				for(int j = 0 ; j < blockManager.blockTotalX ; j++)
				{
					if(blockManager.blocks[i,j].plateLife > 0)
					{
						blockManager.blocks[i,j].sprite.depth = 0;
						blockManager.blocks[i,j].plateSprite.depth = -1;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Called at each judge timing: drops every block back to depth 0 and closes the message.
	/// </summary>
	private void JudgeTimingTutorial001() {
		for(int i = 0 ; i < blockManager.blockTotalY ; i++)
		{
			for(int j = 0 ; j < blockManager.blockTotalX ; j++)
			{
				blockManager.blocks[i,j].sprite.depth = 0;
			}
		}
		messageWindow.openFlag = false;
	}
	
	private void ComboFinishTutorial001() {
		comboFinishCount++;
	}
	
	private void FinishTutorial001() {
		// Sends the report only while the saved star list has at most one entry; later clears of
		// stage 1 send nothing.
		if(SaveData.instance.data.stageStars.Count <= 1)
		{
			operation
				= ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(
					"http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserAction"
					,new string[]{"device_id",Global.deviceId,"action_category","1"});
			operation.Start();
		}
	}
	
	
	private void InitTutorial002() {
		if(StageData.stageNumber != 2)
		{
			return;
		}
		// Stage 2 reuses the stage 1 message setup before switching to its own per-frame routine.
		InitUpdateTutorial001_02();
		updateFunc = UpdateTutorial001_02;
		stageModeManager.clearCallMethodList.Add(new CallMethod(gameObject,"FinishTutorial002",string.Empty));
	}
	
	
	private void FinishTutorial002() {
		if(SaveData.instance.data.stageStars.Count <= 2)
		{
			operation
				= ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(
					"http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserAction"
					,new string[]{"device_id",Global.deviceId,"action_category","2"});
			operation.Start();
		}
	}
	
	
	
	private void InitTutorial003() {
		if(StageData.stageNumber != 7)
		{
			return;
		}
		updateFunc = UpdateTutorial003;
		messageWindow.openFlag = true;
		messageWindow.text = Global.country == "JP" ? "アイテムを一番下に落とそう" : "Drop the items to the bottom.";
		highlightPending = true;
		stageModeManager.clearCallMethodList.Add(new CallMethod(gameObject,"FinishTutorial003",string.Empty));
	}
	
	private void UpdateTutorial003 () 
	{
		if(highlightPending)
		{
			for(int i = 0 ; i < blockManager.blockTotalY ; i++)
			{
				for(int j = 0 ; j < blockManager.blockTotalX ; j++)
				{
					// Lifts every block whose attribute marks it as a clear block, which are the
					// items to drop.
					if(blockManager.blockAttributeList[blockManager.blocks[i,j].type].clearBlockFlag)
					{
						blockManager.blocks[i,j].sprite.depth = 21;
					}
				}
			}
			highlightPending = false;
		}
		if(messageWindow.openFlag && Input.GetMouseButtonDown(0))
		{
			messageWindow.openFlag = false;
			for(int i = 0 ; i < blockManager.blockTotalY ; i++)
			{
				for(int j = 0 ; j < blockManager.blockTotalX ; j++)
				{
					blockManager.blocks[i,j].sprite.depth = 0;
				}
			}
		}
	}
	
	private void FinishTutorial003() {
		// Reports only while the star list has at most seven entries, for example on the first
		// clear of stage 7.
		if(SaveData.instance.data.stageStars.Count <= 7)
		{
			operation
				= ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(
					"http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserAction"
					,new string[]{"device_id",Global.deviceId,"action_category","3"});
			operation.Start();
		}
	}
	
	
	//ステージ10チュートリアル
	private void InitTutorial004() {
		if(StageData.stageNumber != 10)
		{
			return;
		}
		updateFunc = UpdateTutorial004;
		messageWindow.openFlag = true;
		messageWindow.text = Global.country == "JP" ? "敵の隣のブロックを壊そう" : "Let's break the block next to the enemy.";
		highlightPending = true;
	}
	
	private void UpdateTutorial004 () 
	{
		if(highlightPending)
		{
			for(int i = 0 ; i < blockManager.blockTotalY ; i++)
			{
				for(int j = 0 ; j < blockManager.blockTotalX ; j++)
				{
					// Lifts each enemy block and its four direct neighbours. The bounds checks
					// keep the indices inside the grid, so an enemy in row 0 and column 3 lifts
					// only (1,3), (0,2) and (0,4) besides itself.
					if(blockManager.blockAttributeList[blockManager.blocks[i,j].type].enemyFlag)
					{
						blockManager.blocks[i,j].sprite.depth = 21;
						if(i < blockManager.blockTotalY - 1)
						{
							blockManager.blocks[i+1,j].sprite.depth = 21;
						}
						if(i > 0)
						{
							blockManager.blocks[i-1,j].sprite.depth = 21;
						}
						if(j < blockManager.blockTotalX - 1)
						{
							blockManager.blocks[i,j+1].sprite.depth = 21;
						}
						if(j > 0)
						{
							blockManager.blocks[i,j-1].sprite.depth = 21;
						}
					}
				}
			}
			highlightPending = false;
		}
		if(messageWindow.openFlag && Input.GetMouseButtonDown(0))
		{
			messageWindow.openFlag = false;
			// Every block is reset to depth 0, neighbours included, because they were lifted
			// without any type check.
			for(int i = 0 ; i < blockManager.blockTotalY ; i++)
			{
				for(int j = 0 ; j < blockManager.blockTotalX ; j++)
				{
					blockManager.blocks[i,j].sprite.depth = 0;
				}
			}
		}
	}
}
