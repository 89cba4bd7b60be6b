/*
 * A single board cell that moves its sprite through waiting, swapping and falling. It also turns
 * release requests into lost hit points, release effects, chained releases of other cells and
 * plate wear. Per-type behaviour is read from blockManager.blockAttributeList[type] on nearly
 * every call, so type must index that list. The block's own transform marks its grid slot, while
 * blockPos offsets only the sprite and hideSprite, and swaps and falls end with that offset back
 * at zero. Shared counters on BlockManager are raised when a swap or fall begins and lowered here
 * when it ends, and blockManager.judgeFlag is raised as the motion settles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The board is indexed row-first as blocks[indexY, indexX], and the cell at indexY + 1 is the one
/// directly beneath, which a falling block may not pass.
/// </summary>
public class Block : MonoBehaviour
{
	//ブロック情報
	public BlockManager blockManager;			//ブロック管理
	[HideInInspector]
	public int indexX;							//列
	/// <summary>
	/// Grows toward the bottom of the board, where blockTotalY - 1 is the last row.
	/// </summary>
	[HideInInspector]
	public int indexY;							//行
	public enum Status
	{
		Wait,			//待機
		Swap,			//交換中
		Fall,			//落下中
	};
	/// <summary>
	/// Written through the status property, whose setter stops sprite tweens and arms the fall
	/// delay; assigning statusValue directly skips both.
	/// </summary>
	Status statusValue;							//状態
	//交換情報
	[HideInInspector]
	public bool swapSuccess;					//交換成功フラグ
	/// <summary>
	/// Accumulates smoothDeltaTime while swapping; the arc ends at 0.1 s on success or 0.2 s on a
	/// bounce, and SwapFinish resets it.
	/// </summary>
	[HideInInspector]
	public float swapTimer;							//交換経過時間
	/// <summary>
	/// Also read by SpecialRelease for same-colour releases, where a null value is replaced by this
	/// block itself.
	/// </summary>
	[HideInInspector]
	public Block swapBlock;							//交換相手ブロック
	//落下中表示情報
	float posMoveY;
	//待機時動作情報
	float waitAnimationTimer;
	/// <summary>
	/// Starts at -1, so the first expiry of the idle timer draws a long rest with type 0 instead of
	/// playing an animation at once.
	/// </summary>
	int waitAnimationType = -1;
	//落下待機情報
	float fallWaitTimer;
	//交換処理情報
	bool swapEaseTypeLinerFlag;
	//開放情報
	[HideInInspector]
	public bool releaseFlag;					//開放フラグ
	public TimeGauge timeGauge;
	//特殊箇所保持
	[HideInInspector]
	public bool xReleaseFlag;
	[HideInInspector]
	public int specialCreateSameXType = -1;
	
	//インスペクタ設定
	public int type;							//ブロックタイプ
	/// <summary>
	/// Motion, scale and rotation are applied to this child, while the block's own transform stays
	/// at the grid slot.
	/// </summary>
	public UISprite sprite;						//ブロックスプライト
	/// <summary>
	/// Indexes the type's spriteNames, the bonus particle materials and
	/// blockManager.particleMaterials; values 0, 1 and 2 also choose which clear-block counters are
	/// lowered.
	/// </summary>
	public int blockColor;						//ブロック色
	public int changeType;						//変更ブロックタイプ
	
	//背景
	public GameObject background;
	
	//ヘルパー
	public UISprite hideSprite;
	
	//ライフ情報
	public GameObject life;
	/// <summary>
	/// Scaled along x to the remaining share of the type's starting hit points.
	/// </summary>
	public GameObject lifeValue;
	/// <summary>
	/// Set from the type's lifePoint unless SetType is told to keep it, and lowered by one on each
	/// accepted ReleaseTweenStart.
	/// </summary>
	public int lifePoint;
	
	//パーティクル
	public ParticleSystem particle;
	
	//ボンスパーティクル
	public ParticleSystem bonusParticle;
	
	//大量パーティクル
	public ParticleSystem bigParticle;
	
	//板
	public UISprite plateSprite;
	public ParticleSystem plateExplosion;
	
	/// <summary>
	/// One entry per block type in blockManager.blockAttributeList, edited in the inspector and
	/// looked up by type.
	/// </summary>
	[System.Serializable]
	public class Attribute
	{
		/// <summary>
		/// Indexed by blockColor; an empty list makes the sprite transparent, and a colour past the
		/// end shows the first name.
		/// </summary>
		public List<string> spriteNames = new List<string>();				//ブロックスプライト
		public Material explosionMaterial;
		public bool swapPossible = true;				//交換可能
		public bool releasePossible = true;				//解放可能
		public bool clearBlockFlag;						//解放時クリアブロックを消すフラグ
		public bool emptyFlag;							//生成しないフラグ
		public bool fallFlag = true;					//落とすブロックフラグ
		/// <summary>
		/// Only cells whose type has this set are swept by the same-colour releases.
		/// </summary>
		public bool sameCheckFlag = true;				//重複チェックを行うフラグ
		public bool sideReleaseFlag;					//前後左右の下段のも解放
		public bool lineXReleaseFlag;					//行単位で釈放
		public bool lineYReleaseFlag;					//列単位で解放
		public bool sameColorReleaseFlag;				//同色も解放
		public bool nineReleaseFlag;					//周囲３x３のブロック解放
		public bool backgroundUse = true;				//背景を使うフラグ
		public Vector3 spriteScale = new Vector3(54,54,1);			//スプライトのサイズ
		public bool specialCreateCross;					//十字型の生成を行うフラグ
		public int specialCreateSameX = 100;			//縦が指定の個数で置かれた場合の生成の特殊生成（+）
		public int specialCreateSameY = 100;			//縦が指定の個数で置かれた場合の生成の特殊生成（-）
		public List<int> releaseChangeType = new List<int>();		//開放時に変わる挙動
		/// <summary>
		/// TypeRandom rolls these in list order, so when several types pass, the last one wins.
		/// </summary>
		public int autoCreateProbability;				//スタート時、確率生成（0で生成不可、nでn分の1）
		public float slowScale = 1f;					//開放時の途中経過の速度
		/// <summary>
		/// Slow motion only starts when this exceeds 0.1.
		/// </summary>
		public float slowTime;							//開放時の途中経過時間*0以下で途中経過なし)
		public string onSpriteName;						//乗せるブロックのスプライト
		public Vector3 onSpriteScale = new Vector3(54,54,1);		//乗せるブロックのスプライトのサイズ
		/// <summary>
		/// ClearBlockTweenStart treats cells of such types as empty when looking below a clear
		/// block.
		/// </summary>
		public bool throughFlag;						//下まで行くと解放されるブロック
		/// <summary>
		/// Above 1 shows the life bar, except for bosses. With 3, the first two release requests
		/// only cost a point each, and the third, reaching 0, releases the block.
		/// </summary>
		public  int lifePoint = 1;						//ブロックのライフポイント
		public bool autoRelease;						//自動で解放するブロック
		public bool autoMoveFlag;						//ランダムに上下左右に動くブロック
		public bool autoLongSwapFlag;					//交換対象をランダム選択するブロック
		public bool autoColorChangeFlag;				//交換するたびに色を変えるブロック
		/// <summary>
		/// When not -1, SetType forces blockColor to this value.
		/// </summary>
		public int onlyColor = -1;						//常設色（-1は随時）
		public List<int> swapPossibleTypeList = new List<int>();					//特定のブロックタイプとだけ交換可能
		public bool swapReleaseFlag;					//交換すると発光するブロック
		public List<int> swapReleaseTypeCrossReleaseList = new List<int>();			//交換すると＋方向の行列を開放する
		public List<int> swapReleaseTypeNineCrossReleaseList = new List<int>();		//交換すると＋方向の行列を開放する（周囲２マスずつ）
		public List<int> swapReleaseTypeNineBombList = new List<int>();				//交換すると周りの３ｘ３を開放する
		public List<int> swapReleaseTypeSameColorList = new List<int>();			//交換すると交換対象と同じ色のブロックを開放する
		public List<int> swapReleaseTypeSameColorLineReleaseList = new List<int>();	//交換すると交換対象と同じ色のブロックを含む行列開放
		public List<int> swapReleaseTypeDoubleSameColorReleaseList = new List<int>();//交換すると自分と相手の交換対象と同じブロックを開放
		public List<int> swapReleaseTypeAllReleaseList = new List<int>();
		public bool swapPossibleAllFlag;				//どんなブロックとも交換可能
		public bool bossFlag;							//ボスフラグ
		/// <summary>
		/// Created by the first SetLife on a boss type through CreateBossGauge. It lives on the
		/// type's entry, so every block of that type writes to the same gauge.
		/// </summary>
		public BossGauge bossGauge;						//描画用のボスゲージ
		public bool enemyFlag;							//敵フラグ
		public List<Material> particleMaterialList = new List<Material>();			//交換パーティクルのマテリアル
		/// <summary>
		/// When non-empty, SetType plays the bonus particle, indexing this list by blockColor and
		/// keeping the previous material when the colour is past the end.
		/// </summary>
		public List<Material> bonusParticleMaterialList = new List<Material>();		//ボーナスパーティクルのマテリアル
		public List<Material> bigParticleMaterialList = new List<Material>();		//大量パーティクルのマテリアル
		/// <summary>
		/// When a block of this type is released, every cell on the board whose type is listed here
		/// is changed to Hinder.
		/// </summary>
		public List<int> specialBlockToHinderList = new List<int>();				//消すと消えるブロック
		/// <summary>
		/// Sent only when the block is actually released, not when a request merely costs it a hit
		/// point.
		/// </summary>
		public List<CallMethod> releaseTweenStartMethodList = new List<CallMethod>();	//解放時メソッド記載場所
		public List<CallMethod> releaseFinishMethodList = new List<CallMethod>();		//解放中エフェクトの終了時に呼ばれるメソッド記載場所
		//解放時メソッドは解放フラグがonになったときに即実行されるが、
		//終了時メソッドは開放中全ての開放エフェクトの解放フラグがoffになったときに呼ばれる。
	}
	
    public int changeTypeTemp { get; set; }				//開放中に置かれたブロックタイプ（開放終了時にそのブロックに変化させる）
	/// <summary>
	/// Built once in InitMove and used only for linear swaps; it moves the sprite to its parent's
	/// origin and calls SwapFinish on completion.
	/// </summary>
	System.Collections.Hashtable tweenSwapTable = new System.Collections.Hashtable();
	
	/// <summary>
	/// Builds the tween tables before any swap can use them, then hides the plate sprite if no
	/// plate life is set.
	/// </summary>
	void Start()
	{
		InitMove();
		InitRelease();
		InitPlate();
	}
	
	/// <summary>
	/// Runs the per-state motion, then refreshes the particle material while the particle is idle.
	/// </summary>
	void Update()
	{
		UpdateMove();
		UpdateParticle();
	}
	
	Vector3 blockPosValue = Vector3.zero;		//表示上のブロック場所
	public Status status
	{
		get
		{
			return statusValue;
		}
		set
		{
			// Any state other than Swap halts every iTween on the sprite, including one still
			// running from a linear swap.
			if (value != Status.Swap)
			{
				iTween.Stop(sprite.gameObject);
			}
			// A new fall waits 0.1 s before moving; a delay still counting down is left as it is.
			if (value == Status.Fall && fallWaitTimer <= 0)
			{
				fallWaitTimer = 0.1f;
			}
			statusValue = value;
		}
	}
	/// <summary>
	/// Moves the sprite and the overlay sprite together, keeping the overlay 2 units lower in z
	/// than the sprite.
	/// </summary>
	public Vector3 blockPos
	{
		get
		{
			return blockPosValue;
		}
		set
		{
			blockPosValue = value;
			sprite.transform.localPosition = blockPosValue;
			pos = hideSprite.transform.localPosition;
			pos = blockPos;
			pos.z -= 2;
			hideSprite.transform.localPosition = pos;
		}
	}
	static Vector3 pos;
	/// <summary>
	/// Each component setter writes back through blockPos, so the sprites move at once.
	/// </summary>
	public float blockPosX
	{
		get
		{
			return blockPosValue.x;
		}
		set
		{
			blockPosValue.x = value;
			blockPos = blockPosValue;
		}
	}
	public float blockPosY
	{
		get
		{
			return blockPosValue.y;
		}
		set
		{
			blockPosValue.y = value;
			blockPos = blockPosValue;
		}
	}
	public float blockPosZ
	{
		get
		{
			return blockPosValue.z;
		}
		set
		{
			blockPosValue.z = value;
			blockPos = blockPosValue;
		}
	}
	
	//各状態毎の動き
	void InitMove()
	{
		// x and y of 0 in local space target the sprite's rest position; SwapStart replaces
		// easetype before the table is used.
		tweenSwapTable.Add("x", 0);
		tweenSwapTable.Add("y", 0);
		tweenSwapTable.Add("time", 0.175f);
		tweenSwapTable.Add("islocal", true);
		tweenSwapTable.Add("easetype", iTween.EaseType.easeInOutCubic);
		tweenSwapTable.Add("oncomplete", "SwapFinish");
		tweenSwapTable.Add("oncompletetarget", this.gameObject);
	}
	
	//各状態毎の動き
	void UpdateMove()
	{
		switch(status)
		{
		case Status.Swap:	//交換中
			swapTimer += Time.smoothDeltaTime;
			if (swapSuccess)		//交換成功時
			{
				// With a linear ease, the iTween started in SwapStart moves the sprite and calls
				// SwapFinish, so the arc below is skipped.
				if (!swapEaseTypeLinerFlag)	//easetypeで動ける場合
				{
					//成功時
					float x = Mathf.Cos(Mathf.PI * (swapTimer / 0.1f));
					float y = Mathf.Sin(Mathf.PI * (swapTimer / 0.1f));
					// For a partner 54 units to the right (dx 54, dy 0), the sprite sits at x 54
					// at 0 s, x 27 and y 27 at 0.05 s, and 0,0 at 0.1 s. The sine term bows the
					// path across the other axis.
					blockPosX = (swapBlock.transform.localPosition.x - transform.localPosition.x) * (x * 0.5f + 0.5f) + (swapBlock.transform.localPosition.y - transform.localPosition.y) * y / 2;
					blockPosY = (swapBlock.transform.localPosition.y - transform.localPosition.y) * (x * 0.5f + 0.5f) + (swapBlock.transform.localPosition.x - transform.localPosition.x) * y / 2;
					if (swapTimer >= 0.1f)
					{
						SwapFinish();
					}
				}
			}
			else
			{
				//失敗時
				float x = Mathf.Cos(Mathf.PI * (swapTimer / 0.1f) - Mathf.PI);
				float y = Mathf.Sin(Mathf.PI * (swapTimer / 0.1f));
				// The bounce factor is cos(πt/0.1 − π)·0.5 + 0.5. It is 0 at the slot at 0 s, 1 at
				// the partner at 0.1 s and 0 again at 0.2 s, while the sine term pushes the sprite
				// to one side going out and the other side coming back.
				blockPosX = (swapBlock.transform.localPosition.x - transform.localPosition.x) * (x * 0.5f + 0.5f) + (swapBlock.transform.localPosition.y - transform.localPosition.y) * y / 2;
				blockPosY = (swapBlock.transform.localPosition.y - transform.localPosition.y) * (x * 0.5f + 0.5f) + (swapBlock.transform.localPosition.x - transform.localPosition.x) * y / 2;
				// SwapFinish snaps the sprite home, so overshoot from the last frame is discarded.
				if (swapTimer >= 0.2f)
				{
					SwapFinish();
				}
			}
		break;
		case Status.Fall:	//落下中
			// deltaTime counts down the delay armed by the status setter, while the motion itself
			// uses smoothDeltaTime.
			fallWaitTimer -= Time.deltaTime;
			if (fallWaitTimer > 0) break;
			//位置
			posMoveY += -3000f * Time.smoothDeltaTime;
			// posMoveY is a downward speed growing by 3000 units per second squared, so after 0.2
			// s of falling the sprite moves about 600 units per second.
			blockPosY += posMoveY * Time.smoothDeltaTime;
			blockPosX = 0;
			// Off the bottom row, if the block beneath has a higher offset, still coming down,
			// this one is held at that offset, so a column lands from the bottom up.
			if (indexY < blockManager.blockTotalY - 1)
			{
				if (blockManager.blocks[indexY + 1, indexX].blockPos.y > blockPos.y)
				{
					blockPosY = blockManager.blocks[indexY + 1, indexX].blockPos.y;
				}
			}
			//回転
			sprite.transform.localScale = blockManager.blockAttributeList[type].spriteScale;
			sprite.transform.localEulerAngles = Vector3.zero;
			//生成時のブロック高さとの補正
			sprite.transform.localPosition = blockPos;
			// Landing at offset 0 lowers fallTotal, raises judgeFlag and plays the landing sound
			// unless it is muted or already playing.
			if (blockPos.y <= 0)
			{
				posMoveY = 0;
				blockPosY = 0;
				blockManager.fallTotal--;
				blockManager.judgeFlag = true;
				status = Status.Wait;
				if (!SaveData.instance.data.muteFlag && !blockManager.fallFinishSound.isPlaying)
				{
					blockManager.fallFinishSound.Play();
				}
				// A clear-type block tests on every landing whether it can leave the board.
				if (blockManager.blockAttributeList[type].clearBlockFlag)
				{
					ClearBlockTweenStart();
				}
			}
		break;
		case Status.Wait:
			//待機アニメーション
			waitAnimationTimer -= Time.deltaTime;
			// Alternates rests of 1 to 160 s with one-second animations of type 0 to 3. Type 0
			// just gives another still second before the next roll.
			if (waitAnimationTimer < 0)
			{
				if (waitAnimationType == 0)
				{
					waitAnimationTimer = 1;
					waitAnimationType = Random.Range(0, 4);
				}
				else
				{
					waitAnimationTimer = Random.Range(1f, 160f);
					waitAnimationType = 0;
				}
			}
			switch(waitAnimationType)
			{
			case 0:     //通常は変化なし
				break;
			case 1:     //回転
				// The timer runs down from 1, so sin(t·6.28) gives one full ±15 degree rock over
				// the second.
				sprite.transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(waitAnimationTimer * 6.28f) * 15);
				break;
			case 2:     //ブルブル
				// Two cycles per second of ±3 units on x and y, out of phase, around the type's
				// base scale.
				sprite.transform.localScale = new Vector3(blockManager.blockAttributeList[type].spriteScale.x + Mathf.Sin((waitAnimationTimer + 1) * 6.28f * 2) * 3, 
					blockManager.blockAttributeList[type].spriteScale.y + Mathf.Cos(waitAnimationTimer * 6.28f * 2) * 3, blockManager.blockAttributeList[type].spriteScale.z);
				break;
			case 3:     //足踏み
				// sin(t·3.14) is a half wave, so x squashes and y stretches by up to 15 over the
				// second, with a fast 1-unit jitter on x.
				sprite.transform.localScale = new Vector3(blockManager.blockAttributeList[type].spriteScale.x + Mathf.Sin(waitAnimationTimer * 3.14f) * -15 + Mathf.Sin(waitAnimationTimer * 300) * 1, 
					blockManager.blockAttributeList[type].spriteScale.y + Mathf.Sin(waitAnimationTimer * 3.14f) * 15, blockManager.blockAttributeList[type].spriteScale.z);
				break;
			}
			
			break;
		}
	}
	
	//交換
	public void SwapStart(Block swapBlock, bool swapSuccess)
	{
		SwapStart(swapBlock, swapSuccess, iTween.EaseType.easeInOutCubic);
	}
	public void SwapStart(Block swapBlock, bool swapSuccess, iTween.EaseType easeType)
	{
		status = Status.Swap;
		this.swapSuccess = swapSuccess;
		this.swapBlock = swapBlock;
		// A successful swap starts from the partner's offset and travels home. For a bounce, the
		// reset below puts the sprite straight back at the slot, and the arc goes out from there.
		sprite.transform.localPosition = swapBlock.transform.localPosition - this.transform.localPosition;
		// Each SwapStart adds one to swapTotal, and the matching SwapFinish removes it.
		blockManager.swapTotal++;
		if (swapSuccess)
		{
			swapEaseTypeLinerFlag = false;
			if (easeType == iTween.EaseType.linear)
			{
				swapEaseTypeLinerFlag = true;
				// Hashtable.Add throws on an existing key, so the old easetype is removed first.
				tweenSwapTable.Remove("easetype");
				tweenSwapTable.Add("easetype", easeType);
				iTween.MoveTo(this.sprite.gameObject, tweenSwapTable);
			}
		}
		else
		{
			blockPosX = 0; blockPosY = 0;
		}
	}
	/// <summary>
	/// Ends both swap paths by returning offset, scale and rotation to the type's rest values.
	/// </summary>
	public void SwapFinish()
	{
		status = Status.Wait;
		swapTimer = 0f;
		blockPos = Vector3.zero;
		blockManager.judgeFlag = true;
		blockManager.swapTotal--;
		sprite.transform.localScale = blockManager.blockAttributeList[type].spriteScale;
		sprite.transform.localEulerAngles = Vector3.zero;
		sprite.transform.localPosition = blockPos;
	}
	
	//開放
	System.Collections.Hashtable tweenScaletable = new System.Collections.Hashtable();
	System.Collections.Hashtable tweenRotatetable = new System.Collections.Hashtable();
	void InitRelease()
	{
		tweenScaletable.Add("x", 0.5f);
		tweenScaletable.Add("y", 0.5f);
		tweenScaletable.Add("islocal", true);
		tweenScaletable.Add("easetype", iTween.EaseType.easeInOutCubic);
		tweenScaletable.Add("oncomplete", "ReleaseTweenEnd");
		tweenScaletable.Add("oncompletetarget", this.gameObject);
		tweenRotatetable.Add("z", Random.Range(-180, 180));
		tweenRotatetable.Add("easetype", iTween.EaseType.easeInOutCubic);
		tweenRotatetable.Add("islocal", true);
	}
	bool particleFlagValue = true;
	/// <summary>
	/// Cleared on cells that another block's release turns into Hinder.
	/// </summary>
	public bool particleFlag
	{
		get
		{
			return particleFlagValue;
		}
		set
		{
			particleFlagValue = value;
		}
	}
	/// <summary>
	/// Releases with chained special effects enabled.
	/// </summary>
	public void ReleaseTweenStart()
	{
		ReleaseTweenStart(true);
	}
	//開放
	public void ReleaseTweenStart(bool specialReleaseFlag)
	{
		// Ignored while already releasing, for types that cannot be released, and while swapping
		// or falling. A block that just took damage is falling, so later hits in the same chain
		// miss it.
		if (releaseFlag || !blockManager.blockAttributeList[type].releasePossible || status != Status.Wait) return;
		AddLife(-1);
		// With hit points left the block only takes damage. Setting Fall, counted in fallTotal
		// as every fall is, makes it land again, which raises judgeFlag so the board is rechecked.
		if (lifePoint > 0)  //ライフがまだ残っている場合
		{
			blockManager.damageEffect.Create(this);
			blockManager.fallTotal++;
			status = Status.Fall;
			return;
		}
		// releaseFlag is set before any chaining, so neighbours that call back into this block
		// return at the first check.
		releaseFlag = true;
		blockManager.releaseFlag = true;
		blockManager.releaseTotal++;
		ReleaseEffect.Create(this);
		for (int i = 0; i < blockManager.blockAttributeList[type].releaseTweenStartMethodList.Count; i++)
		{
			blockManager.blockAttributeList[type].releaseTweenStartMethodList[i].Send();
		}
		blockManager.releaseFinish++;
		//板ブロックの解除カウント
		if (blockManager.blockAttributeList[type].releaseChangeType.Count == 0)
		{
			AddPlateLife(-1);
		}
		//ゆっくり再生
		if (blockManager.blockAttributeList[type].slowTime > 0.1f)
		{
			blockManager.SlowStart(blockManager.blockAttributeList[type].slowScale, blockManager.blockAttributeList[type].slowTime, true);
		}
		//特殊箇所消し（箱を消したり）
		if (blockManager.blockAttributeList[type].specialBlockToHinderList.Count > 0)
		{
			// Listed cells become Hinder without particles or chained specials, and one
			// SlowStart(0.2, 0.4) follows if any cell matched.
			bool slowStartFlag = false;
			for (int i = 0; i < blockManager.blockTotalY; i++)
			{
				for (int j = 0; j < blockManager.blockTotalX; j++)
				{
					for (int k = 0; k < blockManager.blockAttributeList[type].specialBlockToHinderList.Count; k++)
					{
						if (blockManager.blocks[i, j].type == blockManager.blockAttributeList[type].specialBlockToHinderList[k])
						{
							blockManager.blocks[i, j].particleFlag = false;
							blockManager.blocks[i, j].TypeChangeTweenStart((int)BlockManager.Type.Hinder, false);
							slowStartFlag = true;
						}
					}
				}
			}
			if (slowStartFlag)
			{
				blockManager.SlowStart(0.2f, 0.4f);
			}
		}
		//特殊箇所解放
		if (specialReleaseFlag)
		{
			SpecialRelease();
		}
	}
	//解放完了
	void ReleaseTweenEnd()
	{
		
	}
	//特殊ブロック解放
	void SpecialRelease()
	{
		//行解放
		if (blockManager.blockAttributeList[type].lineXReleaseFlag)
		{
			// The whole row includes this block, which returns at once because its releaseFlag is
			// already set.
			for (int i = 0; i < blockManager.blockTotalX; i++)	//以下押下ブロックの周り行解放
			{
				blockManager.blocks[indexY, i].ReleaseTweenStart();
			}
			blockManager.lineXReleaseEffect.Create(this);
		}
		//列解放
		if (blockManager.blockAttributeList[type].lineYReleaseFlag)
		{
			for (int i = 0; i < blockManager.blockTotalY; i++)	//以下押下ブロックの周り列解放
			{
				blockManager.blocks[i, indexX].ReleaseTweenStart();
			}
			blockManager.lineYReleaseEffect.Create(this);
		}
		//同色解放
		if (blockManager.blockAttributeList[type].sameColorReleaseFlag)
		{
			// Cells match on blockColor alone, so a different type with the same colour index is
			// released too if its type takes part in same-colour checks.
			for (int i = 0; i < blockManager.blockTotalY; i++)
			{
				for (int j = 0; j < blockManager.blockTotalX; j++)
				{
					if (blockManager.blocks[i, j].blockColor == blockColor && blockManager.blockAttributeList[blockManager.blocks[i, j].type].sameCheckFlag)
					{
						blockManager.blocks[i, j].ReleaseTweenStart();
					}
				}
			}
		}
		//交換時同色解放
		if (blockManager.blockAttributeList[type].swapReleaseTypeSameColorList.Count > 0)
		{
			// Without a recorded partner, the block's own colour is used.
			if (swapBlock == null) swapBlock = this;
			for (int i = 0; i < blockManager.blockTotalY; i++)
			{
				for (int j = 0; j < blockManager.blockTotalX; j++)
				{
					if (blockManager.blocks[i, j].blockColor == swapBlock.blockColor && blockManager.blockAttributeList[blockManager.blocks[i, j].type].sameCheckFlag)
					{
						blockManager.blocks[i, j].ReleaseTweenStart();
						// Hit cells of type 0 also get the rainbow effect.
						if (blockManager.blocks[i, j].type == 0)
						{
							blockManager.rainbowBlockEffect.Create(blockManager.blocks[i, j]);
						}
					}
				}
			}
			blockManager.rainbowBlockEffect.Create(this);
		}
		//９マス解放
		if (blockManager.blockAttributeList[type].nineReleaseFlag)
		{
			// Clipped at the board edges, so a corner block covers 4 cells and an edge block 6.
			for (int i = indexY - 1; i <= indexY + 1; i++)		//以下押下ブロックの９マス解放
			{
				if (i < 0 || i >= blockManager.blockTotalY) continue;
				for (int j = indexX - 1; j <= indexX + 1; j++)
				{
					if (j < 0 || j >= blockManager.blockTotalX) continue;
					blockManager.blocks[i, j].ReleaseTweenStart();
				}
			}
			blockManager.nineReleaseEffect.Create(this);
		}
	}
	
	//クリア誘導（下になにもなければクリア）
	public void ClearBlockTweenStart()
	{
		if (status != Status.Wait) return;
		// Any cell below with a type that is not through stops the exit. On the bottom row the
		// loop is empty, so the block leaves at once.
		for (int i = indexY + 1; i < blockManager.blockTotalY; i++)
		{
			if (blockManager.blockAttributeList[blockManager.blocks[i, indexX].type].throughFlag) continue;
			return;
		}
		blockManager.rainbowBlockEffect.Create(this);
		// fallTotal stays one higher for the whole BlockReleaseAndCreate call.
		blockManager.fallTotal++;
		// Colours 0, 1 and 2 each have their own pair of counters; any other colour only lowers
		// clearBlockExist.
		switch(blockColor)
		{
		case 0:
			blockManager.clearBlockATotal--;
			blockManager.clearBlockAExist--;
			break;
		case 1:
			blockManager.clearBlockBTotal--;
			blockManager.clearBlockBExist--;
			break;
		case 2:
			blockManager.clearBlockCTotal--;
			blockManager.clearBlockCExist--;
			break;
		}
		blockManager.clearBlockExist--;
		blockManager.BlockReleaseAndCreate(indexX, indexY);
		blockManager.fallTotal--;
	}
	public void ClearBlockTweenEnd()
	{
	}
	
	//色変更
	public void ChangeBlockColor(int color)
	{
		blockColor = color;
		// Multiplying white by 0 zeroes alpha as well, hiding the sprite. A colour past the list's
		// end shows name 0 but keeps blockColor as given.
		if (blockManager.blockAttributeList[type].spriteNames.Count == 0)
		{
			sprite.color = Color.white * 0f;
		}
		else if (blockManager.blockAttributeList[type].spriteNames.Count > color)
		{
			sprite.spriteName = blockManager.blockAttributeList[type].spriteNames[color];
			sprite.color = Color.white * 1f;
		}
		else
		{
			sprite.spriteName = blockManager.blockAttributeList[type].spriteNames[0];
			sprite.color = Color.white * 1f;
		}
		sprite.transform.localScale = blockManager.blockAttributeList[type].spriteScale;
	}
	
	
	//ブロックタイプ変更
	public void SetType(int type)
	{
		SetType(type, true, true);
	}
	//スプライト変更フラグあり
	public void SetType(int type, bool spriteChangeFlag, bool initLifeFlag)
	{
		this.type = type;
		// The colour falls back to 0 when the new type has fewer names, then onlyColor overrides
		// it. With spriteChangeFlag false, the sprite keeps the old look.
		if (blockManager.blockAttributeList[type].spriteNames.Count <= blockColor)
		{
			blockColor = 0;
		}
		if (blockManager.blockAttributeList[type].onlyColor != -1)
		{
			blockColor = blockManager.blockAttributeList[type].onlyColor;
		}
		if (spriteChangeFlag)
		{
			ChangeBlockColor(blockColor);
			//ボーナスパーティクル
			if (blockManager.blockAttributeList[type].bonusParticleMaterialList.Count > 0)
			{
				if (blockManager.blockAttributeList[type].bonusParticleMaterialList.Count > blockColor)
				{
					bonusParticle.renderer.material = blockManager.blockAttributeList[type].bonusParticleMaterialList[blockColor];
				}
				bonusParticle.Play();
			}
			else
			{
				bonusParticle.Stop();
			}
			//上に乗せるスプライト変更
			if (!string.IsNullOrEmpty(blockManager.blockAttributeList[type].onSpriteName)) 
			{
				if (!hideSprite.gameObject.activeSelf) hideSprite.gameObject.SetActive(true);
				if (hideSprite.spriteName != blockManager.blockAttributeList[type].onSpriteName)
				{
					hideSprite.spriteName = blockManager.blockAttributeList[type].onSpriteName;
				}
				hideSprite.transform.localScale = blockManager.blockAttributeList[type].onSpriteScale;
			}
			else if (hideSprite.gameObject.activeSelf)
			{
				hideSprite.gameObject.SetActive(false);
			}
			//背景使用の有無による変更
			if (background.activeSelf != blockManager.blockAttributeList[type].backgroundUse)
			{
				background.SetActive(blockManager.blockAttributeList[type].backgroundUse);
			}
		}
		// With initLifeFlag false, hit points carry over to the new type; SetLife runs either way,
		// so the bar and gauge follow the new type.
		if (initLifeFlag)
		{
			lifePoint = blockManager.blockAttributeList[type].lifePoint;
		}
		SetLife(lifePoint);
	}
	//ブロックタイプランダム
	public void TypeRandom()
	{
		// Random.Range(0, n) on ints yields 0 to n−1, so each type with n not zero has a 1-in-n
		// chance.
		SetType(0);
		for (int j = 0; j < blockManager.blockAttributeList.Count; j++)
		{
			if (blockManager.blockAttributeList[j].autoCreateProbability != 0 && Random.Range(0, blockManager.blockAttributeList[j].autoCreateProbability) == 0) 
			{
				SetType(j);
			}
		}
	}
	//解放時の情報によるブロックタイプ変更
	public void TypeChangeTweenStart(int changeType)
	{
		TypeChangeTweenStart(changeType, true);
	}
	public void TypeChangeTweenStart(int changeType, bool specialReleaseFlag)
	{
		// A request the block cannot take now is kept in changeTypeTemp rather than dropped, and
		// enemy types always defer this way.
		if (releaseFlag || !blockManager.blockAttributeList[type].releasePossible || blockManager.blockAttributeList[type].enemyFlag || status != Status.Wait) 
		{
			changeTypeTemp = changeType;
			return;
		}
		changeTypeTemp = 0;
		this.changeType = changeType;
		releaseFlag = true;
		blockManager.releaseFlag = true;
		blockManager.releaseTotal++;
		// Stops tweens on the block object itself, while the status setter stops those on the
		// sprite.
		iTween.Stop(gameObject);
		TypeChangeEffect.Create(this);
		blockManager.releaseFinish++;
		//板ブロックの解除カウント
		if (blockManager.blockAttributeList[type].releaseChangeType.Count == 0)
		{
			AddPlateLife(-1);
		}
		//特殊箇所解放
		if (specialReleaseFlag)
		{
			SpecialRelease();
		}
	}
	//変身終了時
	private void TypeChangeTweenEnd()
	{
	}
	
	//並び替え
	//リセットスタート（消した時、落ちてきたブロックをランダムに置く）
	public void ResetTweenStart()
	{
		// Shrinks the sprite to 0.01 over 2 s and spins it to a random angle over 1.8 s;
		// ResetTweenEnd runs when the shrink completes.
		float seconds = 2f;
		var tweenReleaseTable = new System.Collections.Hashtable();
		tweenReleaseTable.Add("x", 0.01f);
		tweenReleaseTable.Add("y", 0.01f);
		tweenReleaseTable.Add("time", seconds);
		tweenReleaseTable.Add("islocal", true);
		tweenReleaseTable.Add("easetype", iTween.EaseType.easeInOutCubic);
		tweenReleaseTable.Add("oncomplete", "ResetTweenEnd");
		tweenReleaseTable.Add("oncompletetarget", this.gameObject);
		iTween.ScaleTo(sprite.gameObject, tweenReleaseTable);
		tweenReleaseTable = new System.Collections.Hashtable();
		tweenReleaseTable.Add("z", Random.Range(-180, 180));
		tweenReleaseTable.Add("time", seconds - 0.2f);
		tweenReleaseTable.Add("easetype", iTween.EaseType.easeInOutCubic);
		tweenReleaseTable.Add("islocal", true);
		iTween.RotateTo(sprite.gameObject, tweenReleaseTable);
	}
	//消された時に戻ってきた時の処理
	private void ResetTweenEnd()
	{
		// Only the block whose decrement brings resetBlockCount to 0 rebuilds the board and starts
		// its own fall.
		blockManager.resetBlockCount--;
		releaseFlag = false;
		sprite.transform.localScale = blockManager.blockAttributeList[type].spriteScale;
		sprite.transform.localEulerAngles = blockManager.blockBase.sprite.transform.localEulerAngles;
		particle.Play();
		if (blockManager.resetBlockCount == 0)
		{
			blockManager.CreateBlocks();
			status = Status.Fall;
			blockManager.fallTotal++;
		}
	}
	
	//ライフ更新
	public void AddLife(int point)
	{
		SetLife(lifePoint + point);
	}
	//ライフ固定値更新
	public void SetLife(int point)
	{
		// The bar shows only for non-boss types whose starting lifePoint is above 1.
		bool lifeActiveFlag = blockManager.blockAttributeList[type].lifePoint > 1 && !blockManager.blockAttributeList[type].bossFlag;
		if (life.activeSelf != lifeActiveFlag) life.SetActive(lifeActiveFlag);
		lifePoint = point;
		if (blockManager.blockAttributeList[type].bossFlag)
		{
			//ボスゲージ
			if (blockManager.blockAttributeList[type].bossGauge == null)
			{
				blockManager.CreateBossGauge(sprite.spriteName, this);
			}
			BossGauge bossGauge = blockManager.blockAttributeList[type].bossGauge;
			try
			{
				// 3 points left of 5 fills 0.6 of the gauge. If the gauge access throws, the cell
				// and type are logged instead.
				bossGauge.gauge.fillAmount = (float)lifePoint / blockManager.blockAttributeList[type].lifePoint;
			}
			catch
			{
				Debug.Log(string.Empty + indexX + "," + indexY + "," +(BlockManager.Type)type);
			}
			// At zero or below, the gauge shrinks away over 2 s and leaves bossGauges, and the
			// rest slide to x = i·90, so the second remaining gauge goes to 90.
			if (lifePoint <= 0)
			{
				//表示全消し
				GameObject bossGaugeObject = bossGauge.gameObject;
				System.Collections.Hashtable tweenTable;
				tweenTable = new System.Collections.Hashtable();
				tweenTable.Add("islocal", true);
				tweenTable.Add("scale", Vector3.one * 0.01f);
				tweenTable.Add("time", 2f);
				iTween.ScaleTo(bossGaugeObject, tweenTable);
				blockManager.bossGauges.Remove(bossGauge);
				//詰め直し
				for (int i = 0; i < blockManager.bossGauges.Count; i++)
				{
					GameObject moveBossGaugeObject = blockManager.bossGauges[i].gameObject;
					tweenTable = new System.Collections.Hashtable();
					tweenTable.Add("islocal", true);
					tweenTable.Add("position", Vector3.right * i * 90);
					tweenTable.Add("time", 2f);
					iTween.MoveTo(moveBossGaugeObject, tweenTable);
				}
			}
		}
		else
		{
			// With 2 points left of 5, the bar's x scale is 0.4.
			lifeValue.transform.localScale = new Vector3((float)lifePoint / blockManager.blockAttributeList[type].lifePoint, 1, 1);
		}
	}
	
	//パーティクル更新
	public void UpdateParticle()
	{
		// The material changes only while the particle is stopped, so a burst already playing
		// keeps its colour.
		if (particle.isStopped)
		{
			particle.renderer.material = blockManager.particleMaterials[blockColor];
		}
	}
	
	//板ブロック数
	public int plateLife { get; private set; }
	//板ブロックの初期化
	void InitPlate()
	{
		if (plateLife <= 0 && plateSprite != null && plateSprite.gameObject.activeSelf) plateSprite.gameObject.SetActive(false);
	}
	//板ブロック解除
	public void AddPlateLife(int point)
	{
		// Cells without a plate sprite ignore plate changes.
		if (plateSprite == null) return;
		// Only the hit that takes a live plate to 0 lowers plateTotal and plays the explosion, so
		// a plate of 2 counts once after two hits. Further hits land in the else branch and are
		// clamped back to 0.
		if (plateLife > 0)
		{
			plateLife += point;
			if (plateLife <= 0)
			{
				blockManager.plateTotal--;
				if (plateSprite.gameObject.activeSelf)
				{
					plateSprite.gameObject.SetActive(false);
					plateExplosion.renderer.material = blockManager.plateExplosionMaterial;
					plateExplosion.Play();
				}
			}
		}
		else
		{
			plateLife += point;
			if (plateLife > 0 && !plateSprite.gameObject.activeSelf) plateSprite.gameObject.SetActive(true);
		}
		if (plateLife < 0) plateLife = 0;
		UpdatePlateSprite();
	}
	//板ブロック数解除（ステージ開始時の現状から終了までの総残りブロック数）
	public void SetPlateLife(int point)
	{
		// Sets the count outright. Dropping to 0 here hides the sprite without lowering plateTotal
		// or playing the explosion.
		if (plateSprite == null) return;
		if (plateLife > 0)
		{
			plateLife = point;
			if (plateLife <= 0 && plateSprite.gameObject.activeSelf)
			{
				plateSprite.gameObject.SetActive(false);
			}
		}
		else
		{
			plateLife = point;
			if (plateLife > 0 && !plateSprite.gameObject.activeSelf) plateSprite.gameObject.SetActive(true);
		}
		if (plateLife < 0) plateLife = 0;
		UpdatePlateSprite();
	}
	//スプライト更新
	void UpdatePlateSprite()
	{
		// At 0 the plate becomes transparent; otherwise a plate of 3 shows plateSpriteNames[2], so
		// the list needs an entry for each layer count used.
		switch(plateLife)
		{
		case 0:
			plateSprite.color = new Color(1f, 1f, 1f, 0f);
			break;
		default:
			plateSprite.spriteName = blockManager.plateSpriteNames[plateLife - 1];
			break;
		}
	}
}
