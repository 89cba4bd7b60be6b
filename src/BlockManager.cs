/*
 * Runs a grid puzzle board. It builds a per-type attribute table, lays out and colours a
 * blockTotalY by blockTotalX grid of Block objects (from stage data on the first build), then each
 * frame, unless stopFlag is set, handles dragging, match judging, releasing and refilling, combos,
 * hints and slow motion. Block objects never change cells: BlockSwap exchanges their contents, so
 * drags, falls and automatic moves are all content swaps between fixed cells. The phases hand off
 * through shared counters: swapTotal and fallTotal must both be zero before Judge runs, and
 * releaseFinish must reach releaseTotal before ReleaseFinish refills the board and sets judgeFlag
 * to judge the result. Init must run first, because it builds the grid and the attribute table
 * that every per-frame phase indexes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockManager : MonoBehaviour
{
	/// <summary>
	/// Each value except Total is also an index into blockAttributeList and the int kept in
	/// Block.type. CreateBlocks appends attributes in this same order, so inserting or reordering a
	/// value shifts every numeric type id used in this class, such as releaseChangeType entries and
	/// the stage layout mapping.
	/// </summary>
	public enum Type
	{
		Normal,
		Slow,
		SameColorRelease,
		AutoReleaseSameColorRelease,
		Bomb,
		AutoReleaseBomb,
		LineXRelease,
		LineYRelease,
		AutoReleaseLineXRelease,
		AutoReleaseLineYRelease,
		CrossRelease,
		AutoReleaseCrossRelease,
		AddTime,
		Clear,
		Hinder,
		Hinder2,
		Empty,
		Lock,
		Hide,
		Wall,
		SameColorReleaseBox,
		Enemy1,
		RandomBox,
		SpecialBlockToHinder,
		AutoColorChangeBlock,
		Enemy2,
		Enemy1_Boss,
		Enemy2_Boss,
		ColorEnemy,
		ColorEnemy2,
		ColorEnemyBoss1,
		ColorEnemyBoss2,
		ColorEnemyBoss3,
		ColorEnemyBoss4,
		ColorEnemyBoss5,
		/// <summary>
		/// Equals the number of real types (35) and has no attribute entry of its own.
		/// </summary>
		Total
	}

	public const float swapTime = 0.1f;

	public const float gravity = -3000f;

	public const float bossGaugeSpanX = 90f;

	public Camera eyeCamera;

	public TimeGauge timeGauge;

	public LineReleaseEffect lineXReleaseEffect;

	public LineReleaseEffect lineYReleaseEffect;

	public NineReleaseEffect nineReleaseEffect;

	public RainbowBlockEffect rainbowBlockEffect;

	public DamageEffect damageEffect;

	public AudioSource bombSound;

	public AudioSource damageSound;

	public AudioSource lineReleaseSound;

	public AudioSource rainbowSound;

	public AudioSource EnemyExplosionSound;

	public int lineReleaseBlockProbability;

	public int sameColorReleaseBlockProbability;

	public int bombBlockProbability;

	/// <summary>
	/// Of the four probabilities, only this one is read here: it is copied into the AddTime
	/// attribute's autoCreateProbability.
	/// </summary>
	public int addTimeBlockProbability;

	/// <summary>
	/// Indexed by colour; it needs at least spriteNames.Count entries, because CreateBlocks reads
	/// particleMaterials[i] for every sprite name.
	/// </summary>
	public List<Material> particleMaterials;

	public Material sameColorReleaseParticeMaterial;

	public Material plateExplosionMaterial;

	public Material hinderExplosionMaterial;

	public Material hinder2ExplosionMaterial;

	public Material lockExplosionMaterial;

	public Material boxExplosionMaterial;

	public Material autoMoveBlockExplosionMaterial;

	public Material slowBlockExplosionMaterial;

	public Material autoColorChangeBlockExplosionMaterial;

	public Material autoLongSwapBlockExplosionMaterial;

	public AudioSource fallFinishSound;

	public Block blockBase;

	/// <summary>
	/// Indexed [row, column]. Row 0 is the top row, because CreateBlocks places row y at
	/// blockBase's y minus blockOffsetY * y.
	/// </summary>
	[HideInInspector]
	public Block[,] blocks;

	/// <summary>
	/// Counts the layout cells given a plate life above zero on the first build; this class never
	/// decreases it.
	/// </summary>
	[HideInInspector]
	public int plateTotal;

	/// <summary>
	/// Target number of clear blocks of colour 0; the B and C fields do the same for colours 1 and
	/// 2. It is read from the stage record and then raised by each 'a' cell in the layout, and
	/// BlockReleaseAndCreate stops spawning a colour once its Exist count reaches its Total.
	/// </summary>
	[HideInInspector]
	public int clearBlockATotal;

	[HideInInspector]
	public int clearBlockBTotal;

	[HideInInspector]
	public int clearBlockCTotal;

	/// <summary>
	/// Clear blocks of colour 0 created so far, from the layout and from refills; nothing in this
	/// class decreases it.
	/// </summary>
	[HideInInspector]
	public int clearBlockAExist;

	[HideInInspector]
	public int clearBlockBExist;

	[HideInInspector]
	public int clearBlockCExist;

	/// <summary>
	/// Sum of the three Exist counts; refills may spawn clear blocks only while it is below
	/// clearBlockExistMax.
	/// </summary>
	[HideInInspector]
	public int clearBlockExist;

	[HideInInspector]
	public int clearBlockExistMax;

	/// <summary>
	/// Counted from the layout on the first build and decreased once per released enemy in
	/// ReleaseFinish.
	/// </summary>
	[HideInInspector]
	public int enemyTotal;

	/// <summary>
	/// CreateBlocks sets it for layout characters 'o' and 'p' and never clears it.
	/// </summary>
	[HideInInspector]
	public bool bossFlag;

	/// <summary>
	/// Pointer position recorded by Catch; SwapJudge measures the drag direction from it.
	/// </summary>
	private Vector3 catchPos;

	/// <summary>
	/// Phase in radians, advanced by UpdateSwap and read by UpdateHint for the pulse.
	/// </summary>
	[HideInInspector]
	public float catchCurve;

	/// <summary>
	/// Scratch values overwritten on every use by BlockSwap, BlockReleaseAndCreate and UpdateHint;
	/// they carry nothing between calls.
	/// </summary>
	private Vector3 vecTemp;

	private int intTemp;

	private Block.Status statusTemp;

	private BossGauge bossGaugeTemp;

	/// <summary>
	/// Amount passed to timeGauge.AddTime each time an AddTime block finishes releasing.
	/// </summary>
	public float addTimeBlockBonus = 20f;

	/// <summary>
	/// One sprite per colour. Its count (5) sets how many colours the coloured types have and how
	/// many slots colorReleaseCounts gets.
	/// </summary>
	private List<string> spriteNamesValue = new List<string>
	{
		"block_1_1",
		"block_2_1",
		"block_3_1",
		"block_4_1",
		"block_5_1"
	};

	/// <summary>
	/// One sprite per clear-block colour 0 to 2; layout letters 'a' to 'c' pick these colours in
	/// order.
	/// </summary>
	[HideInInspector]
	public List<string> spriteNamesClearBlock = new List<string>
	{
		"block_8_1",
		"block_9_1",
		"block_10_1"
	};

	[HideInInspector]
	public List<string> plateSpriteNames = new List<string>
	{
		"block_6_1",
		"block_6_2"
	};

	private string onSpriteNameLineXRelease = "block_18_1";

	private string onSpriteNameLineYRelease = "block_17_1";

	private string onSpriteNameCrossRelease = "block_14_1";

	private string onSpriteNameBomb = "block_16_1";

	[HideInInspector]
	public string spriteNameAddTime = "block_15_1";

	[HideInInspector]
	public string spriteNameHinderBlock = "block_11_1";

	[HideInInspector]
	public string spriteNameHinderBlock2 = "block_20_1";

	[HideInInspector]
	public string spriteNameLockBlock = "block_12_1";

	[HideInInspector]
	public string spriteNameHideBlock = "block_7_1";

	[HideInInspector]
	public string spriteNameSameColorRelease = "block_19_1";

	private string spriteNameBox = "block_22_1";

	private string spriteNameAutoMoveBlock = "block_23_1";

	private string spriteNameRandomBox = "block_24_1";

	private string spriteNameSlowBlock = "block_21_1";

	private string spriteNameSpecialBlockToHinder = "block_25_1";

	private string spriteNameAutoLongSwapBlock = "block_26_1";

	/// <summary>
	/// One sprite per colour for the ColorEnemy type.
	/// </summary>
	private string[] colorEnemySpriteNames = new string[5] { "chara_normal_1", "chara_normal_2", "chara_normal_3", "chara_normal_4", "chara_normal_5" };

	private string colorEnemy2SpriteName = "chara_normal2_1";

	private string[] colorEnemyBossSpriteNames = new string[5] { "chara_3", "chara_1", "chara_2", "chara_5", "chara_4" };

	/// <summary>
	/// CreateBlocks appends to this on the first build, so it must be empty beforehand for entry i
	/// to describe Type i.
	/// </summary>
	public List<Block.Attribute> blockAttributeList = new List<Block.Attribute>();

	/// <summary>
	/// Number of colours used for random colours; the stage record overrides it on the first build.
	/// Values above spriteNames.Count would produce colours that colorReleaseCounts has no slot
	/// for.
	/// </summary>
	public int blockColorTotal = 5;

	public readonly Vector3 specialBlockScale = new Vector3(67f, 67f, 1f);

	public readonly Vector3 specialBlockScale2 = new Vector3(90f, 90f, 1f);

	public readonly Vector3 specialBlockScale3 = new Vector3(30f, 40f, 1f);

	/// <summary>
	/// The stage layout string needs at least blockTotalX * blockTotalY characters, one per cell.
	/// </summary>
	public int blockTotalX = 9;

	public int blockTotalY = 9;

	public float blockOffsetX = 10f;

	public float blockOffsetY = 10f;

	/// <summary>
	/// Extra height above the top cell at which newly created blocks start their fall.
	/// </summary>
	public float blockCreateHeight = 180f;

	/// <summary>
	/// True until the first CreateBlocks finishes. It gates building the attribute table, reading
	/// the stage record and applying the layout; later calls, such as the reshuffle from
	/// UpdateHint, only reset and recolour cells.
	/// </summary>
	[HideInInspector]
	public bool firstCreate = true;

	/// <summary>
	/// Static, so every instance shares it. Types queued here are placed on random Normal cells by
	/// the next CreateBlocks, which then empties the list.
	/// </summary>
	public static List<Type> startCreateBlocks = new List<Type>();

	/// <summary>
	/// Sent after a drag that made at least one swap, and after a successful SwapJudge swap.
	/// </summary>
	public List<CallMethod> swapSuccessCallMethodList = new List<CallMethod>();

	public int debugCreateColor = -1;

	public Type debugCreateType;

	public List<string> spriteNames
	{
		get
		{
			return spriteNamesValue;
		}
	}

	/// <summary>
	/// The cell currently holding the dragged content, or null when nothing is held.
	/// </summary>
	public Block catchBlock { get; private set; }

	public Block swapBlock { get; private set; }

	/// <summary>
	/// Cells of the last finished move. BlockReleaseStartX and BlockReleaseStartY compare cell
	/// indices against them to put a newly created special block where the player moved.
	/// </summary>
	public Block catchBlockPrev { get; private set; }

	public Block swapBlockPrev { get; private set; }

	/// <summary>
	/// One while a block is held. UpdateJudge, UpdateBlockRelease, UpdateCombo and UpdateHint all
	/// wait for it to be zero.
	/// </summary>
	public int swapTotal { get; set; }

	public GameObject swapTimeGauge;

	public UISprite swapTimeGaugeSprite;

	/// <summary>
	/// Seconds allowed for a drag, counted only from its first swap.
	/// </summary>
	private float swapTimeMax = 2f;

	private float swapTimer;

	public ParticleSystem freeSwapParticle;

	/// <summary>
	/// Cells swapped into during the current drag; only its count is used here.
	/// </summary>
	private List<Block> swapBlocks = new List<Block>();

	public AudioSource releaseSound;

	/// <summary>
	/// Requests a judge pass. It is set by the end of a drag, by ReleaseFinish and by automatic
	/// colour changes, and cleared just before Judge runs.
	/// </summary>
	public bool judgeFlag { get; set; }

	/// <summary>
	/// Raised here each time a waiting cell starts falling. This class otherwise only resets it,
	/// either after judging or after the 20-second timeout.
	/// </summary>
	public int fallTotal { get; set; }

	private float fallWaitTime;

	/// <summary>
	/// Minimum run length that counts as a match, used both when judging and when rolling starting
	/// colours.
	/// </summary>
	public int blockReleaseCount = 5;

	public List<CallMethod> judgeTimingCallMethodList = new List<CallMethod>();

	/// <summary>
	/// Seconds between the periodic sweeps in UpdateJudge that fill holes and slide blocks
	/// diagonally even when no judge pass has been requested.
	/// </summary>
	private float judgeSpan = 1f;

	/// <summary>
	/// While true, SwapJudge refuses to swap; ReleaseFinish clears it.
	/// </summary>
	public bool releaseFlag { get; set; }

	/// <summary>
	/// Invoked once per ReleaseFinish, after the board has been refilled.
	/// </summary>
	public List<System.Action> blockReleaseFuncs = new List<System.Action>();

	public float blockReleaseTime = 0.2f;

	/// <summary>
	/// Count of matchable blocks removed per colour, one slot per entry in spriteNames.
	/// </summary>
	private List<int> colorReleaseCountsValue = new List<int>();

	/// <summary>
	/// UpdateBlockRelease runs ReleaseFinish once this reaches releaseTotal. This class only
	/// compares and resets the two counters.
	/// </summary>
	public int releaseFinish { get; set; }

	public int releaseTotal { get; set; }

	private float releaseWaitTime;

	private float judgeTimer;

	public List<int> colorReleaseCounts
	{
		get
		{
			return colorReleaseCountsValue;
		}
	}

	public List<CallMethod> comboFinishCallMethodList;

	/// <summary>
	/// Number of release rounds since the board was last idle. It raises the release sound pitch
	/// and is reset by UpdateCombo.
	/// </summary>
	public int comboCount { get; set; }

	public UISprite hintMark;

	public float hintTime = 3f;

	/// <summary>
	/// True when the hint pair must be searched again. It starts true, is set whenever the board is
	/// busy, and is cleared after one scan of an idle board.
	/// </summary>
	private bool cantSameCheckFlag = true;

	[HideInInspector]
	public Block hintBlockA;

	[HideInInspector]
	public Block hintBlockB;

	/// <summary>
	/// Candidate hint pairs; entry i of the A list pairs with entry i of the B list.
	/// </summary>
	private List<Block> hintBlockAList = new List<Block>();

	private List<Block> hintBlockBList = new List<Block>();

	private float hintTimer;

	public int resetBlockCount { get; set; }

	[HideInInspector]
	public bool stopFlag;

	/// <summary>
	/// Length of the current slow period; slowTimer counts it down in scaled time.
	/// </summary>
	private float slowTime;

	private float slowTimer;

	private bool showSlowGauge;

	public ParticleSystem slowParticle;

	public UISprite slowTimeLogo;

	public GameObject slowGauge;

	public GameObject slowUI;

	/// <summary>
	/// Gauge scale captured at Init, restored at each SlowStart that shows the gauge.
	/// </summary>
	private Vector3 defSlowGaugeScale;

	public GameObject Moves5Left;

	public List<BossGauge> bossGauges = new List<BossGauge>();

	public BossGauge bossGaugeOriginal;

	private void Start()
	{
		Init();
	}

	/// <summary>
	/// CreateBlocks comes first, because InitHint reads blockAttributeList and the rest expect the
	/// grid to exist.
	/// </summary>
	public void Init()
	{
		CreateBlocks();
		InitStop();
		InitSwap();
		InitJudge();
		InitBlockRelease();
		InitCombo();
		InitHint();
		InitSlow();
		InitBossGauge();
	}

	/// <summary>
	/// The phases run in this order, so a drag released this frame sets judgeFlag before
	/// UpdateJudge reads it.
	/// </summary>
	private void Update()
	{
		if (!stopFlag)
		{
			UpdateSwap();
			UpdateJudge();
			UpdateBlockRelease();
			UpdateCombo();
			UpdateHint();
			UpdateSlow();
		}
	}

	/// <summary>
	/// Sets up the grid. The first call builds the attribute table, reads the stage record, clones
	/// a Block per cell, applies the layout and places queued start types. Every call, including
	/// the reshuffle from UpdateHint, repositions and resets each cell and rerolls colours so that
	/// no ready-made run of blockReleaseCount appears.
	/// </summary>
	public void CreateBlocks()
	{
		// Without blockBase there is nothing to clone, so building stops; a missing sprite is only
		// logged and building continues.
		if (blockBase == null)
		{
			Debug.LogError("blockBaseが指定されていません");
			return;
		}
		if (blockBase.sprite == null)
		{
			Debug.LogError("spriteが指定されていません");
		}
		if (firstCreate)
		{
			// Entry 0 (Normal): one sprite and one particle material per colour, with every other
			// setting left at the Attribute defaults.
			Block.Attribute attribute = new Block.Attribute();
			for (int i = 0; i < spriteNames.Count; i++)
			{
				attribute.spriteNames.Add(spriteNames[i]);
				attribute.particleMaterialList.Add(particleMaterials[i]);
			}
			blockAttributeList.Add(attribute);
			// Entry 1 (Slow): created by a run of 7 in either direction, swaps with any swappable
			// block (swapPossibleAllFlag) and stores a slow time of 2 and a slow scale of 0.2.
			attribute = new Block.Attribute();
			attribute.specialCreateSameX = 7;
			attribute.specialCreateSameY = 7;
			attribute.sameCheckFlag = false;
			attribute.slowTime = 2f;
			attribute.slowScale = 0.2f;
			attribute.swapPossibleAllFlag = true;
			attribute.swapReleaseFlag = true;
			attribute.spriteNames.Add(spriteNameSlowBlock);
			attribute.bonusParticleMaterialList.Add(sameColorReleaseParticeMaterial);
			attribute.bigParticleMaterialList.Add(slowBlockExplosionMaterial);
			blockAttributeList.Add(attribute);
			// Entry 2 (SameColorRelease): created by a run of 6. Its swapPossibleTypeList lets it
			// swap with Normal, AddTime, both line types, Cross, Bomb and another SameColorRelease
			// even when no run results. Each partner is also filed under one of the swapRelease
			// lists, which this class does not read.
			attribute = new Block.Attribute();
			attribute.specialCreateSameX = 6;
			attribute.specialCreateSameY = 6;
			attribute.sameCheckFlag = false;
			attribute.swapPossibleTypeList.Add(0);
			attribute.swapPossibleTypeList.Add(12);
			attribute.swapPossibleTypeList.Add(6);
			attribute.swapPossibleTypeList.Add(7);
			attribute.swapPossibleTypeList.Add(10);
			attribute.swapPossibleTypeList.Add(4);
			attribute.swapPossibleTypeList.Add(2);
			attribute.swapReleaseTypeSameColorList.Add(0);
			attribute.swapReleaseTypeSameColorList.Add(12);
			attribute.swapReleaseTypeSameColorLineReleaseList.Add(6);
			attribute.swapReleaseTypeSameColorLineReleaseList.Add(7);
			attribute.swapReleaseTypeSameColorLineReleaseList.Add(10);
			attribute.swapReleaseTypeDoubleSameColorReleaseList.Add(4);
			attribute.swapReleaseTypeAllReleaseList.Add(2);
			attribute.bonusParticleMaterialList.Add(sameColorReleaseParticeMaterial);
			attribute.spriteNames.Add(spriteNameSameColorRelease);
			attribute.particleMaterialList.Add(sameColorReleaseParticeMaterial);
			blockAttributeList.Add(attribute);
			// Entry 3: the auto-release form of SameColorRelease; Judge starts its release on
			// every pass.
			attribute = new Block.Attribute();
			attribute.sameColorReleaseFlag = true;
			attribute.sameCheckFlag = false;
			attribute.autoRelease = true;
			attribute.bonusParticleMaterialList.Add(sameColorReleaseParticeMaterial);
			attribute.spriteNames.Add(spriteNameSameColorRelease);
			attribute.particleMaterialList.Add(sameColorReleaseParticeMaterial);
			blockAttributeList.Add(attribute);
			// Entry 4 (Bomb): chosen by BlockReleaseStartY for a cell that lies in both a
			// horizontal and a vertical run (specialCreateCross). When released, releaseChangeType
			// turns it into type 5 instead of removing it.
			attribute = new Block.Attribute();
			attribute.specialCreateCross = true;
			attribute.nineReleaseFlag = true;
			attribute.releaseChangeType.Add(5);
			attribute.swapPossibleTypeList.Add(6);
			attribute.swapPossibleTypeList.Add(7);
			attribute.swapPossibleTypeList.Add(4);
			attribute.swapReleaseTypeNineCrossReleaseList.Add(6);
			attribute.swapReleaseTypeNineCrossReleaseList.Add(7);
			attribute.swapReleaseTypeNineBombList.Add(4);
			attribute.onSpriteName = onSpriteNameBomb;
			for (int j = 0; j < spriteNames.Count; j++)
			{
				attribute.spriteNames.Add(spriteNames[j]);
				attribute.particleMaterialList.Add(particleMaterials[j]);
			}
			blockAttributeList.Add(attribute);
			// Entry 5: the auto-release bomb, which Judge releases on its next pass.
			attribute = new Block.Attribute();
			attribute.nineReleaseFlag = true;
			attribute.autoRelease = true;
			attribute.onSpriteName = onSpriteNameBomb;
			for (int k = 0; k < spriteNames.Count; k++)
			{
				attribute.spriteNames.Add(spriteNames[k]);
				attribute.particleMaterialList.Add(particleMaterials[k]);
				attribute.bonusParticleMaterialList.Add(particleMaterials[k]);
			}
			blockAttributeList.Add(attribute);
			// Entry 6 (LineXRelease): created by a vertical run of 5, since it sets
			// specialCreateSameY; entry 7 below is created by a horizontal run of 5.
			attribute = new Block.Attribute();
			attribute.specialCreateSameY = 5;
			attribute.lineXReleaseFlag = true;
			attribute.swapPossibleTypeList.Add(6);
			attribute.swapPossibleTypeList.Add(7);
			attribute.swapReleaseTypeCrossReleaseList.Add(6);
			attribute.swapReleaseTypeCrossReleaseList.Add(7);
			attribute.onSpriteName = onSpriteNameLineXRelease;
			for (int l = 0; l < spriteNames.Count; l++)
			{
				attribute.spriteNames.Add(spriteNames[l]);
				attribute.particleMaterialList.Add(particleMaterials[l]);
			}
			blockAttributeList.Add(attribute);
			attribute = new Block.Attribute();
			attribute.specialCreateSameX = 5;
			attribute.lineYReleaseFlag = true;
			attribute.swapPossibleTypeList.Add(7);
			attribute.swapReleaseTypeCrossReleaseList.Add(7);
			attribute.onSpriteName = onSpriteNameLineYRelease;
			for (int m = 0; m < spriteNames.Count; m++)
			{
				attribute.spriteNames.Add(spriteNames[m]);
				attribute.particleMaterialList.Add(particleMaterials[m]);
			}
			blockAttributeList.Add(attribute);
			// Entries 8, 9 and 11 are the auto-release forms of 6, 7 and 10, each with one bonus
			// particle material per colour.
			attribute = new Block.Attribute();
			attribute.lineXReleaseFlag = true;
			attribute.autoRelease = true;
			attribute.onSpriteName = onSpriteNameLineXRelease;
			for (int n = 0; n < spriteNames.Count; n++)
			{
				attribute.spriteNames.Add(spriteNames[n]);
				attribute.particleMaterialList.Add(particleMaterials[n]);
				attribute.bonusParticleMaterialList.Add(particleMaterials[n]);
			}
			blockAttributeList.Add(attribute);
			attribute = new Block.Attribute();
			attribute.lineYReleaseFlag = true;
			attribute.autoRelease = true;
			attribute.onSpriteName = onSpriteNameLineYRelease;
			for (int color = 0; color < spriteNames.Count; color++)
			{
				attribute.spriteNames.Add(spriteNames[color]);
				attribute.particleMaterialList.Add(particleMaterials[color]);
				attribute.bonusParticleMaterialList.Add(particleMaterials[color]);
			}
			blockAttributeList.Add(attribute);
			// Entry 10 (Cross): both line flags; it sets no run threshold, so runs never create it
			// directly.
			attribute = new Block.Attribute();
			attribute.lineXReleaseFlag = true;
			attribute.lineYReleaseFlag = true;
			attribute.onSpriteName = onSpriteNameCrossRelease;
			for (int color = 0; color < spriteNames.Count; color++)
			{
				attribute.spriteNames.Add(spriteNames[color]);
				attribute.particleMaterialList.Add(particleMaterials[color]);
			}
			blockAttributeList.Add(attribute);
			attribute = new Block.Attribute();
			attribute.lineXReleaseFlag = true;
			attribute.lineYReleaseFlag = true;
			attribute.autoRelease = true;
			attribute.onSpriteName = onSpriteNameCrossRelease;
			for (int color = 0; color < spriteNames.Count; color++)
			{
				attribute.spriteNames.Add(spriteNames[color]);
				attribute.particleMaterialList.Add(particleMaterials[color]);
				attribute.bonusParticleMaterialList.Add(particleMaterials[color]);
			}
			blockAttributeList.Add(attribute);
			// Entry 12 (AddTime): created at random with the inspector probability. Its
			// release-finish call names AddTimeBlockBonus on this object and is sent by
			// BlockReleaseAndCreate.
			attribute = new Block.Attribute();
			attribute.autoCreateProbability = addTimeBlockProbability;
			attribute.releaseFinishMethodList.Add(new CallMethod(base.gameObject, "AddTimeBlockBonus", string.Empty));
			attribute.onSpriteName = spriteNameAddTime;
			for (int color = 0; color < spriteNames.Count; color++)
			{
				attribute.spriteNames.Add(spriteNames[color]);
				attribute.particleMaterialList.Add(particleMaterials[color]);
			}
			blockAttributeList.Add(attribute);
			// Entry 13 (Clear): three colours only, never matched, swapped or released by runs;
			// Judge starts ClearBlockTweenStart on it every pass.
			attribute = new Block.Attribute();
			attribute.clearBlockFlag = true;
			attribute.sameCheckFlag = false;
			attribute.swapPossible = false;
			attribute.releasePossible = false;
			for (int color = 0; color < spriteNamesClearBlock.Count; color++)
			{
				attribute.spriteNames.Add(spriteNamesClearBlock[color]);
			}
			blockAttributeList.Add(attribute);
			// Entry 14 (Hinder): fixed and unmatchable. It is hit only through sideReleaseFlag,
			// when a neighbour releases (see ReleaseFinish).
			attribute = new Block.Attribute();
			attribute.sameCheckFlag = false;
			attribute.fallFlag = false;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(spriteNameHinderBlock);
			attribute.explosionMaterial = hinderExplosionMaterial;
			blockAttributeList.Add(attribute);
			// Entry 15 (Hinder2): like Hinder, but releasing it turns it into Hinder, so it takes
			// one extra hit.
			attribute = new Block.Attribute();
			attribute.sameCheckFlag = false;
			attribute.fallFlag = false;
			attribute.swapPossible = false;
			attribute.releaseChangeType.Add(14);
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(spriteNameHinderBlock2);
			attribute.explosionMaterial = hinder2ExplosionMaterial;
			blockAttributeList.Add(attribute);
			// Entry 16 (Empty): a hole. Falling blocks pass through it (throughFlag), and
			// UpdateJudge and ReleaseFinish fill it from above.
			attribute = new Block.Attribute();
			attribute.emptyFlag = true;
			attribute.throughFlag = true;
			attribute.sameCheckFlag = false;
			attribute.fallFlag = false;
			attribute.swapPossible = false;
			blockAttributeList.Add(attribute);
			// Entry 17 (Lock): coloured and matchable, but it neither falls nor swaps, and
			// releasing it turns it into Normal.
			attribute = new Block.Attribute();
			attribute.fallFlag = false;
			attribute.swapPossible = false;
			attribute.releaseChangeType.Add(0);
			attribute.onSpriteName = spriteNameLockBlock;
			attribute.explosionMaterial = lockExplosionMaterial;
			for (int color = 0; color < spriteNames.Count; color++)
			{
				attribute.spriteNames.Add(spriteNames[color]);
			}
			blockAttributeList.Add(attribute);
			// Entry 18 (Hide) and entry 19 (Wall): inert, pass-through cells; the Wall also hides
			// the background.
			attribute = new Block.Attribute();
			attribute.sameCheckFlag = false;
			attribute.releasePossible = false;
			attribute.fallFlag = false;
			attribute.swapPossible = false;
			attribute.onSpriteName = spriteNameHideBlock;
			attribute.throughFlag = true;
			blockAttributeList.Add(attribute);
			attribute = new Block.Attribute();
			attribute.sameCheckFlag = false;
			attribute.releasePossible = false;
			attribute.fallFlag = false;
			attribute.swapPossible = false;
			attribute.backgroundUse = false;
			attribute.throughFlag = true;
			blockAttributeList.Add(attribute);
			// Entry 20 (Box): a neighbour's release turns it into SameColorRelease.
			attribute = new Block.Attribute();
			attribute.fallFlag = false;
			attribute.swapPossible = false;
			attribute.sameCheckFlag = false;
			attribute.sideReleaseFlag = true;
			attribute.releaseChangeType.Add(2);
			attribute.onSpriteName = spriteNameBox;
			attribute.explosionMaterial = boxExplosionMaterial;
			attribute.spriteNames.Add(spriteNameSameColorRelease);
			blockAttributeList.Add(attribute);
			// Entry 21 (Enemy1): counted as an enemy, steps to a random neighbour after each combo
			// (autoMoveFlag) and is hit by neighbouring releases.
			attribute = new Block.Attribute();
			attribute.autoMoveFlag = true;
			attribute.sameCheckFlag = false;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(spriteNameAutoMoveBlock);
			attribute.particleMaterialList.Add(autoMoveBlockExplosionMaterial);
			attribute.enemyFlag = true;
			blockAttributeList.Add(attribute);
			// Entry 22 (RandomBox): a neighbour's release turns it into a random pick among
			// SameColorRelease, Bomb, Cross, Enemy1, Hinder2 and Lock.
			attribute = new Block.Attribute();
			attribute.fallFlag = false;
			attribute.swapPossible = false;
			attribute.sameCheckFlag = false;
			attribute.sideReleaseFlag = true;
			attribute.releaseChangeType.Add(2);
			attribute.releaseChangeType.Add(4);
			attribute.releaseChangeType.Add(10);
			attribute.releaseChangeType.Add(21);
			attribute.releaseChangeType.Add(15);
			attribute.releaseChangeType.Add(17);
			attribute.spriteNames.Add(spriteNameRandomBox);
			attribute.particleMaterialList.Add(sameColorReleaseParticeMaterial);
			blockAttributeList.Add(attribute);
			// Entry 23: it has a non-empty specialBlockToHinderList, so ReleaseFinish defers it
			// instead of taking a life point.
			attribute = new Block.Attribute();
			attribute.sameCheckFlag = false;
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(spriteNameSpecialBlockToHinder);
			attribute.specialBlockToHinderList.Add(6);
			attribute.specialBlockToHinderList.Add(7);
			attribute.specialBlockToHinderList.Add(10);
			attribute.specialBlockToHinderList.Add(4);
			attribute.specialBlockToHinderList.Add(2);
			attribute.specialBlockToHinderList.Add(20);
			attribute.specialBlockToHinderList.Add(1);
			blockAttributeList.Add(attribute);
			// Entry 24: after each combo UpdateCombo gives it a new random colour and requests a
			// judge pass.
			attribute = new Block.Attribute();
			attribute.autoColorChangeFlag = true;
			for (int color = 0; color < spriteNames.Count; color++)
			{
				attribute.spriteNames.Add(spriteNames[color]);
				attribute.particleMaterialList.Add(particleMaterials[color]);
				attribute.bonusParticleMaterialList.Add(autoColorChangeBlockExplosionMaterial);
			}
			blockAttributeList.Add(attribute);
			// Entry 25 (Enemy2): after each combo it swaps with a random cell anywhere on the
			// board (autoLongSwapFlag); it needs 2 neighbour hits.
			attribute = new Block.Attribute();
			attribute.autoLongSwapFlag = true;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.sameCheckFlag = false;
			attribute.spriteNames.Add(spriteNameAutoLongSwapBlock);
			attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 2;
			attribute.enemyFlag = true;
			blockAttributeList.Add(attribute);
			// Entries 26 and 27: larger forms of 21 and 25, with 5 and 10 life points.
			attribute = new Block.Attribute();
			attribute.spriteScale = specialBlockScale2;
			attribute.autoMoveFlag = true;
			attribute.sameCheckFlag = false;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.spriteNames.Add(spriteNameAutoMoveBlock);
			attribute.particleMaterialList.Add(autoMoveBlockExplosionMaterial);
			attribute.lifePoint = 5;
			attribute.enemyFlag = true;
			blockAttributeList.Add(attribute);
			attribute = new Block.Attribute();
			attribute.spriteScale = specialBlockScale2;
			attribute.autoLongSwapFlag = true;
			attribute.swapPossible = false;
			attribute.sideReleaseFlag = true;
			attribute.sameCheckFlag = false;
			attribute.spriteNames.Add(spriteNameAutoLongSwapBlock);
			attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 10;
			attribute.enemyFlag = true;
			blockAttributeList.Add(attribute);
			// Entry 28 (ColorEnemy): a matchable, swappable enemy with 3 life points that moves
			// after combos.
			attribute = new Block.Attribute();
			attribute.autoMoveFlag = true;
			attribute.swapPossible = true;
			attribute.sameCheckFlag = true;
			for (int color = 0; color < colorEnemySpriteNames.Length; color++)
			{
				attribute.spriteNames.Add(colorEnemySpriteNames[color]);
				attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			}
			attribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 3;
			attribute.enemyFlag = true;
			blockAttributeList.Add(attribute);
			// Entries 29 to 34 set onlyColor, so the colour-roll loop below leaves their colour
			// alone. Entry 29 also passes falling blocks through and repeats one sprite five
			// times.
			attribute = new Block.Attribute();
			attribute.autoMoveFlag = true;
			attribute.swapPossible = true;
			attribute.sameCheckFlag = true;
			attribute.throughFlag = true;
			attribute.onlyColor = 3;
			for (int color = 0; color < 5; color++)
			{
				attribute.spriteNames.Add(colorEnemy2SpriteName);
				attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			}
			attribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 5;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
			blockAttributeList.Add(attribute);
			attribute = new Block.Attribute();
			attribute.autoMoveFlag = true;
			attribute.swapPossible = true;
			attribute.sameCheckFlag = true;
			attribute.onlyColor = 1;
			for (int color = 0; color < colorEnemyBossSpriteNames.Length; color++)
			{
				attribute.spriteNames.Add(colorEnemyBossSpriteNames[color]);
				attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			}
			attribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 10;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
			blockAttributeList.Add(attribute);
			attribute = new Block.Attribute();
			attribute.autoMoveFlag = true;
			attribute.swapPossible = true;
			attribute.sameCheckFlag = true;
			attribute.fallFlag = false;
			attribute.onlyColor = 2;
			for (int color = 0; color < colorEnemyBossSpriteNames.Length; color++)
			{
				attribute.spriteNames.Add(colorEnemyBossSpriteNames[color]);
				attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			}
			attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 10;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
			blockAttributeList.Add(attribute);
			attribute = new Block.Attribute();
			attribute.autoMoveFlag = true;
			attribute.swapPossible = false;
			attribute.sameCheckFlag = true;
			attribute.onlyColor = 0;
			for (int color = 0; color < colorEnemyBossSpriteNames.Length; color++)
			{
				attribute.spriteNames.Add(colorEnemyBossSpriteNames[color]);
				attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			}
			attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 10;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
			blockAttributeList.Add(attribute);
			attribute = new Block.Attribute();
			attribute.autoLongSwapFlag = true;
			attribute.swapPossible = true;
			attribute.sameCheckFlag = true;
			attribute.onlyColor = 4;
			for (int color = 0; color < colorEnemyBossSpriteNames.Length; color++)
			{
				attribute.spriteNames.Add(colorEnemyBossSpriteNames[color]);
				attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			}
			attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 10;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
			blockAttributeList.Add(attribute);
			attribute = new Block.Attribute();
			attribute.autoLongSwapFlag = true;
			attribute.swapPossible = false;
			attribute.sameCheckFlag = true;
			attribute.fallFlag = false;
			attribute.onlyColor = 3;
			for (int color = 0; color < colorEnemyBossSpriteNames.Length; color++)
			{
				attribute.spriteNames.Add(colorEnemyBossSpriteNames[color]);
				attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			}
			attribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			attribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			attribute.lifePoint = 15;
			attribute.enemyFlag = true;
			attribute.bossFlag = true;
			blockAttributeList.Add(attribute);
		}
		// Each stage takes 13 consecutive strings starting at (stageNumber - 1) * 13. For example,
		// stage 3 starts at index 26, so its colour count is at 26 and its layout at 38. With
		// stageNumber -1 no record is read and the inspector values stay.
		int stageNumber = WorldManager.GetStageNumber();
		string[] stageData = WorldManager.GetStageData();
		// Allocated once; later calls reuse the same Block objects.
		if (blocks == null)
		{
			blocks = new Block[blockTotalY, blockTotalX];
		}
		// Counters are reset here because the layout loop below increments them.
		if (stageNumber != -1 && firstCreate)
		{
			blockColorTotal = int.Parse(stageData[(stageNumber - 1) * 13]);
			plateTotal = 0;
			clearBlockAExist = 0;
			clearBlockBExist = 0;
			clearBlockCExist = 0;
			clearBlockExist = 0;
			clearBlockExistMax = int.Parse(stageData[(stageNumber - 1) * 13 + 2]);
			clearBlockATotal = int.Parse(stageData[(stageNumber - 1) * 13 + 3]);
			clearBlockBTotal = int.Parse(stageData[(stageNumber - 1) * 13 + 4]);
			clearBlockCTotal = int.Parse(stageData[(stageNumber - 1) * 13 + 5]);
			enemyTotal = 0;
		}
		for (int y = 0; y < blockTotalY; y++)
		{
			for (int x = 0; x < blockTotalX; x++)
			{
				// Only empty cells are cloned, so a rebuild keeps the existing objects and their
				// types.
				if (blocks[y, x] == null)
				{
					blocks[y, x] = ((GameObject)Object.Instantiate(blockBase.gameObject)).GetComponent<Block>();
					blocks[y, x].transform.parent = blockBase.transform.parent;
					blocks[y, x].name = "Block" + y + "_" + x;
				}
				// Each cell is moved back to the position given by its index and left waiting, not
				// releasing, with no drag offset.
				Vector3 localPosition = blocks[y, x].transform.localPosition;
				localPosition.x = blockBase.transform.localPosition.x + blockOffsetX * x;
				localPosition.y = blockBase.transform.localPosition.y - blockOffsetY * y;
				blocks[y, x].transform.localPosition = localPosition;
				blocks[y, x].transform.localScale = blockBase.transform.localScale;
				blocks[y, x].sprite.transform.localEulerAngles = Vector3.zero;
				blocks[y, x].releaseFlag = false;
				blocks[y, x].status = Block.Status.Wait;
				blocks[y, x].indexX = x;
				blocks[y, x].indexY = y;
				blocks[y, x].blockPos = Vector3.zero;
				// The first build starts every cell as Normal; later builds keep each cell's type.
				if (firstCreate)
				{
					blocks[y, x].SetType(0);
				}
				// Rerolls the cell's colour until it does not complete a run with the cells to its
				// left or above. Those cells already have their final colours, because cells are
				// filled row by row from the top left. It gives up after 101 attempts. Types with
				// three or fewer sprites, or with a fixed onlyColor, keep their colour.
				int tries = 0;
				while (true)
				{
					if (tries > 100)
					{
						Debug.Log("error");
						break;
					}
					tries++;
					if (blockAttributeList[blocks[y, x].type].spriteNames.Count <= 3)
					{
						break;
					}
					if (blockAttributeList[blocks[y, x].type].onlyColor != -1)
					{
						break;
					}
					// Colours are capped by both the type's sprite count and blockColorTotal: a
					// stage with 4 colours on a 5-sprite type rolls 0 to 3.
					int colorCount = blockAttributeList[blocks[y, x].type].spriteNames.Count;
					if (colorCount > blockColorTotal)
					{
						colorCount = blockColorTotal;
					}
					blocks[y, x].ChangeBlockColor(Random.Range(0, colorCount));
					bool lineFormed = false;
					// With blockReleaseCount 5, j runs from 1 to 4, and lineFormed is set only when all
					// four cells share the colour.
					for (int j = 1; j < blockReleaseCount; j++)
					{
						if (x - j >= 0 && blocks[y, x].blockColor == blocks[y, x - j].blockColor)
						{
							if (j >= blockReleaseCount - 1)
							{
								lineFormed = true;
							}
							continue;
						}
						break;
					}
					if (lineFormed)
					{
						continue;
					}
					for (int k = 1; k < blockReleaseCount; k++)
					{
						if (y - k >= 0 && blocks[y, x].blockColor == blocks[y - k, x].blockColor)
						{
							if (k >= blockReleaseCount - 1)
							{
								lineFormed = true;
							}
							continue;
						}
						break;
					}
					if (!lineFormed)
					{
						break;
					}
				}
				// The layout string (record offset 12) holds one character per cell, row by row,
				// at index x + y * blockTotalX. It is applied after the colour roll, so it
				// overrides the rolled type.
				if (stageNumber != -1 && firstCreate)
				{
					char c = stageData[(stageNumber - 1) * 13 + 12][x + y * blockTotalX];
					switch (c)
					{
					// '0' to '2' give a Normal cell a plate life of 0 to 2 (subtracting 48 turns
					// the digit character into its value); only lives above zero count toward
					// plateTotal.
					case '0':
					case '1':
					case '2':
					{
						int plateLife = c - 48;
						blocks[y, x].SetPlateLife(plateLife);
						if (plateLife > 0)
						{
							plateTotal++;
						}
						break;
					}
					// '3' to '5' give the same plate lives under a Hinder, '6' to '8' under a
					// Lock, and 'd' to 'f' under a Hinder2.
					case '3':
					case '4':
					case '5':
					{
						int plateLife = c - 51;
						blocks[y, x].SetPlateLife(plateLife);
						if (plateLife > 0)
						{
							plateTotal++;
						}
						blocks[y, x].SetType(14);
						break;
					}
					case '6':
					case '7':
					case '8':
					{
						int plateLife = c - 54;
						blocks[y, x].SetPlateLife(plateLife);
						if (plateLife > 0)
						{
							plateTotal++;
						}
						blocks[y, x].SetType(17);
						break;
					}
					// 'a' to 'c' place a Clear block of colour 0 to 2 and add one to that colour's
					// Total and Exist counts.
					case 'a':
					case 'b':
					case 'c':
					{
						int blockColor = c - 97;
						blocks[y, x].ChangeBlockColor(blockColor);
						blocks[y, x].SetType(13);
						switch (c)
						{
						case 'a':
							clearBlockATotal++;
							clearBlockAExist++;
							break;
						case 'b':
							clearBlockBTotal++;
							clearBlockBExist++;
							break;
						case 'c':
							clearBlockCTotal++;
							clearBlockCExist++;
							break;
						}
						clearBlockExist++;
						break;
					}
					case 'd':
					case 'e':
					case 'f':
					{
						int plateLife = c - 100;
						blocks[y, x].SetPlateLife(plateLife);
						if (plateLife > 0)
						{
							plateTotal++;
						}
						blocks[y, x].SetType(15);
						break;
					}
					// 'q' minus 113 is 0, so 'q' gives type 28 and 'w' gives type 34.
					case 'q':
					case 'r':
					case 's':
					case 't':
					case 'u':
					case 'v':
					case 'w':
					{
						int type = c - 113 + 28;
						blocks[y, x].SetType(type);
						break;
					}
					// The remaining letters map directly to a type; any other character leaves the
					// cell as Normal.
					default:
						switch (c)
						{
						case 'g':
							blocks[y, x].SetType(19);
							break;
						case 'h':
							blocks[y, x].SetType(20);
							break;
						case 'i':
							blocks[y, x].SetType(21);
							break;
						case 'j':
							blocks[y, x].SetType(22);
							break;
						case 'k':
							blocks[y, x].SetType(1);
							break;
						case 'l':
							blocks[y, x].SetType(23);
							break;
						case 'm':
							blocks[y, x].SetType(24);
							break;
						case 'n':
							blocks[y, x].SetType(25);
							break;
						case 'o':
							blocks[y, x].SetType(26);
							bossFlag = true;
							break;
						case 'p':
							blocks[y, x].SetType(27);
							bossFlag = true;
							break;
						case '*':
							blocks[y, x].SetType(18);
							break;
						case ' ':
							blocks[y, x].SetType(16);
							break;
						}
						break;
					}
					// Counts enemies placed by the layout, including the types just set.
					if (blockAttributeList[blocks[y, x].type].enemyFlag)
					{
						enemyTotal++;
					}
				}
				// Alternates the two background sprites by the parity of x + y to make a
				// checkerboard.
				blocks[y, x].background.transform.FindChild("Background").GetComponent<UISprite>().spriteName = (((x + y % 2) % 2 == 0) ? "bg_block" : "bg_block_2");
			}
		}
		// The template is hidden once all cells are cloned.
		blockBase.gameObject.SetActive(false);
		// Each queued type goes on a random Normal cell found within 1000 draws. Placing one of
		// four types spends one matching point in the save data; if no Normal cell is drawn, the
		// type is dropped and nothing is spent.
		for (int l = 0; l < startCreateBlocks.Count; l++)
		{
			for (int tries = 0; tries < 1000; tries++)
			{
				int x = Random.Range(0, blockTotalX);
				int y = Random.Range(0, blockTotalY);
				if (blocks[y, x].type != 0)
				{
					continue;
				}
				blocks[y, x].SetType((int)startCreateBlocks[l]);
				switch (startCreateBlocks[l])
				{
				case Type.SameColorRelease:
					SaveData.instance.data.rainbowPoint--;
					break;
				case Type.Slow:
					SaveData.instance.data.slowPoint--;
					break;
				case Type.Bomb:
					SaveData.instance.data.bombPoint--;
					break;
				case Type.CrossRelease:
					SaveData.instance.data.crossPoint--;
					break;
				}
				break;
			}
		}
		startCreateBlocks.Clear();
		firstCreate = false;
	}

	public void AddTimeBlockBonus()
	{
		timeGauge.AddTime(addTimeBlockBonus);
	}

	/// <summary>
	/// Clears any held block and hides the drag timer gauge.
	/// </summary>
	private void InitSwap()
	{
		catchBlock = null;
		swapBlock = null;
		swapTimeGauge.gameObject.SetActive(false);
	}

	/// <summary>
	/// catchCurve advances 0.1 per frame and wraps from pi to minus pi, so one sine cycle takes
	/// about 63 frames whatever the frame time.
	/// </summary>
	private void UpdateSwap()
	{
		catchCurve = ((!(catchCurve < Mathf.PI)) ? (-Mathf.PI) : (catchCurve + 0.1f));
		FreeSwap();
	}

	/// <summary>
	/// Drag input. The held content is carried from cell to cell: whenever the pointer comes within
	/// 27 local units of another waiting, swappable cell, the two contents swap and the hold moves
	/// to that cell, so one drag can make many swaps. Releasing the button, or running out of
	/// swapTimeMax after the first swap, ends the drag.
	/// </summary>
	private void FreeSwap()
	{
		if (catchBlock == null && Input.GetMouseButtonDown(0))
		{
			// The pick radius is the screen distance between the first two cells of the top row,
			// about one cell pitch; a press farther than that from every cell centre catches
			// nothing.
			float nearestDistance = Vector2.Distance(eyeCamera.WorldToScreenPoint(blocks[0, 0].transform.position), eyeCamera.WorldToScreenPoint(blocks[0, 1].transform.position));
			Block block = null;
			for (int i = 0; i < blockTotalX; i++)
			{
				for (int j = 0; j < blockTotalY; j++)
				{
					float distance = Vector2.Distance(eyeCamera.WorldToScreenPoint(blocks[j, i].transform.position), Input.mousePosition);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						block = blocks[j, i];
					}
				}
			}
			if (block == null)
			{
				return;
			}
			// swapTotal rises for the whole hold, which keeps judging, releasing, combos and hints
			// waiting until the button is released.
			if (blockAttributeList[block.type].swapPossible)
			{
				catchBlock = block;
				swapTotal++;
				freeSwapParticle.Play();
				swapTimer = swapTimeMax;
				swapBlocks.Clear();
			}
		}
		if (catchBlock != null)
		{
			// The timer runs only after the first swap, so holding a block without moving it has
			// no time limit.
			if (swapBlocks.Count > 0)
			{
				if (!swapTimeGauge.activeSelf)
				{
					swapTimeGauge.gameObject.SetActive(true);
				}
				swapTimer -= Time.deltaTime;
				swapTimeGaugeSprite.fillAmount = swapTimer / swapTimeMax;
			}
			// Ending the drag requests a judge pass, which runs once swaps and falls have settled;
			// the success callbacks fire only if the drag made at least one swap.
			if (Input.GetMouseButtonUp(0) || swapTimer <= 0f)
			{
				catchBlock.blockPos = Vector3.zero;
				catchBlockPrev = catchBlock;
				swapBlockPrev = swapBlock;
				catchBlock = null;
				swapBlock = null;
				judgeFlag = true;
				swapTotal--;
				if (swapBlocks.Count > 0)
				{
					for (int k = 0; k < swapSuccessCallMethodList.Count; k++)
					{
						swapSuccessCallMethodList[k].Send();
					}
				}
				swapTimeGauge.gameObject.SetActive(false);
				freeSwapParticle.Stop();
			}
		}
		if (catchBlock != null)
		{
			// The sprite follows the pointer at a point 1 unit along the camera ray, and its
			// offset from its own cell is stored in blockPos.
			catchBlock.sprite.transform.position = eyeCamera.ScreenPointToRay(Input.mousePosition).GetPoint(1f);
			catchBlock.blockPos = catchBlock.sprite.transform.localPosition;
			catchBlock.blockPosZ = 0f;
			bool swapped = false;
			// The !swapped test ends the outer loop as well, so at most one swap happens per
			// frame.
			for (int l = 0; l < blockTotalX && !swapped; l++)
			{
				for (int m = 0; m < blockTotalY; m++)
				{
					if (blocks[m, l] == catchBlock)
					{
						continue;
					}
					// Compares each other cell's position with the dragged sprite's position,
					// which is the held cell plus its offset.
					float distance = Vector3.Distance(blocks[m, l].transform.localPosition, catchBlock.transform.localPosition + catchBlock.blockPos);
					if (distance < 27f && blocks[m, l].status == Block.Status.Wait && blockAttributeList[blocks[m, l].type].swapPossible)
					{
						swapBlock = blocks[m, l];
						// BlockSwap also exchanges blockPos, so the dragged offset moves with the
						// content into swapBlock's cell; the hold then follows, and its offset is
						// recomputed from the pointer.
						BlockSwap(catchBlock, swapBlock);
						catchBlock.SwapStart(swapBlock, true);
						catchBlock = swapBlock;
						swapBlocks.Add(swapBlock);
						catchBlock.sprite.transform.position = eyeCamera.ScreenPointToRay(Input.mousePosition).GetPoint(1f);
						catchBlock.blockPos = catchBlock.sprite.transform.localPosition;
						catchBlock.blockPosZ = 0f;
						swapped = true;
						break;
					}
				}
			}
			freeSwapParticle.transform.position = catchBlock.sprite.transform.position;
		}
	}

	/// <summary>
	/// Tap-style selection. It picks the cell nearest the pointer; if a cell is already held and
	/// the new one is one step away (Manhattan distance 1), that one becomes swapBlock. Otherwise
	/// the old hold's sprite scale is restored and the new cell is held, unless it is not waiting,
	/// is releasing, or is more than blockOffsetX screen units from the pointer.
	/// </summary>
	private void Catch()
	{
		Vector3 mousePosition = Input.mousePosition;
		float nearestDistance = 1000000f;
		Block block = null;
		for (int i = 0; i < blockTotalX; i++)
		{
			for (int j = 0; j < blockTotalY; j++)
			{
				float distance = Vector2.Distance(eyeCamera.WorldToScreenPoint(blocks[j, i].transform.position), mousePosition);
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					block = blocks[j, i];
				}
			}
		}
		if (!blockAttributeList[block.type].swapPossible)
		{
			return;
		}
		if (catchBlock != null)
		{
			int cellDistance = Mathf.Abs(block.indexX - catchBlock.indexX) + Mathf.Abs(block.indexY - catchBlock.indexY);
			if (cellDistance <= 1)
			{
				if (cellDistance == 0)
				{
					return;
				}
				swapBlock = block;
				return;
			}
			catchBlock.sprite.transform.localScale = blockAttributeList[catchBlock.type].spriteScale;
		}
		catchPos = mousePosition;
		catchBlock = block;
		if (catchBlock.status != Block.Status.Wait || catchBlock.releaseFlag || nearestDistance > blockOffsetX)
		{
			catchBlock = null;
		}
	}

	/// <summary>
	/// Finishes a tap or drag move. With no swapBlock chosen, the drag's dominant axis picks the
	/// neighbour, and an edge leaves it out of range. A swap is kept only if SwapSuccess approves
	/// it; otherwise SwapStart is told it failed. In every case that gets past the first check, the
	/// hold is cleared and the move is recorded in the Prev fields.
	/// </summary>
	private void SwapJudge()
	{
		bool outOfRange = false;
		if (swapBlock == null)
		{
			Vector3 mousePosition = Input.mousePosition;
			float nearestDistance = 1000000f;
			Block block = null;
			for (int i = 0; i < blockTotalX; i++)
			{
				for (int j = 0; j < blockTotalY; j++)
				{
					float distance = Vector2.Distance(eyeCamera.WorldToScreenPoint(blocks[j, i].transform.position), mousePosition);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						block = blocks[j, i];
					}
				}
			}
			// While the pointer is still over the held cell, nothing is decided and the hold
			// stays.
			if (block != null && block.indexX == catchBlock.indexX && block.indexY == catchBlock.indexY)
			{
				return;
			}
			// Screen y grows upward while row indices grow downward, so a drag with positive y
			// picks the row above (index minus one).
			Vector3 drag = Input.mousePosition - catchPos;
			if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
			{
				if (drag.x < 0f)
				{
					if (catchBlock.indexX - 1 < 0)
					{
						outOfRange = true;
					}
					else
					{
						swapBlock = blocks[catchBlock.indexY, catchBlock.indexX - 1];
					}
				}
				else if (catchBlock.indexX + 1 >= blockTotalX)
				{
					outOfRange = true;
				}
				else
				{
					swapBlock = blocks[catchBlock.indexY, catchBlock.indexX + 1];
				}
			}
			else if (drag.y > 0f)
			{
				if (catchBlock.indexY - 1 < 0)
				{
					outOfRange = true;
				}
				else
				{
					swapBlock = blocks[catchBlock.indexY - 1, catchBlock.indexX];
				}
			}
			else if (catchBlock.indexY + 1 >= blockTotalY)
			{
				outOfRange = true;
			}
			else
			{
				swapBlock = blocks[catchBlock.indexY + 1, catchBlock.indexX];
			}
		}
		if (!outOfRange)
		{
			// Returning here keeps the hold, so the move is retried on a later call.
			if (releaseFlag)
			{
				return;
			}
			if (!swapBlock.releaseFlag && swapBlock.status == Block.Status.Wait && !catchBlock.releaseFlag && catchBlock.status == Block.Status.Wait)
			{
				if (!blockAttributeList[swapBlock.type].swapPossible)
				{
					return;
				}
				bool success = SwapSuccess(catchBlock, swapBlock);
				if (success)
				{
					BlockSwap(catchBlock, swapBlock);
					for (int k = 0; k < swapSuccessCallMethodList.Count; k++)
					{
						swapSuccessCallMethodList[k].Send();
					}
				}
				catchBlock.SwapStart(swapBlock, success);
				swapBlock.SwapStart(catchBlock, success);
			}
		}
		catchBlock.sprite.transform.localScale = blockAttributeList[catchBlock.type].spriteScale;
		catchBlockPrev = catchBlock;
		catchBlock = null;
		swapBlockPrev = swapBlock;
		swapBlock = null;
	}

	/// <summary>
	/// Decides whether swapping two blocks is a valid move. Both must be swappable. Then either
	/// type listing the other in swapPossibleTypeList, or either having swapPossibleAllFlag, is
	/// enough. Otherwise the swap is valid only if it would form a run at either cell.
	/// </summary>
	private bool SwapSuccess(Block blockA, Block blockB)
	{
		if (!blockAttributeList[blockA.type].swapPossible || !blockAttributeList[blockB.type].swapPossible)
		{
			return false;
		}
		for (int i = 0; i < blockAttributeList[blockA.type].swapPossibleTypeList.Count; i++)
		{
			if (blockAttributeList[blockA.type].swapPossibleTypeList[i] == blockB.type)
			{
				return true;
			}
		}
		for (int j = 0; j < blockAttributeList[blockB.type].swapPossibleTypeList.Count; j++)
		{
			if (blockAttributeList[blockB.type].swapPossibleTypeList[j] == blockA.type)
			{
				return true;
			}
		}
		if (blockAttributeList[blockA.type].swapPossibleAllFlag || blockAttributeList[blockB.type].swapPossibleAllFlag)
		{
			return true;
		}
		// A trial swap without sprite changes. BlockSwap exchanges the same fields each time, so
		// the second call puts both cells back as they were.
		BlockSwap(blockA, blockB, false);
		bool result = SameCheck(blockA) || SameCheck(blockB);
		BlockSwap(blockA, blockB, false);
		return result;
	}

	/// <summary>
	/// Reports whether a run of blockReleaseCount of center's colour exists in its row or its
	/// column, within blockReleaseCount cells on either side, clamped to the grid. Only waiting,
	/// matchable, non-releasing blocks count. With 5 and center at column 4 of a 9-wide grid,
	/// columns 0 to 8 are scanned. The run does not have to pass through center.
	/// </summary>
	private bool SameCheck(Block center)
	{
		int sameX = 0;
		int sameY = 0;
		int startX = center.indexX - blockReleaseCount;
		int endX = center.indexX + blockReleaseCount;
		int startY = center.indexY - blockReleaseCount;
		int endY = center.indexY + blockReleaseCount;
		if (startX < 0)
		{
			startX = 0;
		}
		if (endX >= blockTotalX)
		{
			endX = blockTotalX - 1;
		}
		if (startY < 0)
		{
			startY = 0;
		}
		if (endY >= blockTotalY)
		{
			endY = blockTotalY - 1;
		}
		for (int i = startX; i <= endX; i++)
		{
			Block block = blocks[center.indexY, i];
			if (block.blockColor == center.blockColor && block.status == Block.Status.Wait && blockAttributeList[block.type].sameCheckFlag && !block.releaseFlag)
			{
				sameX++;
				continue;
			}
			// Once a long enough run has been seen, the next mismatch stops the scan instead of
			// resetting the count.
			if (sameX >= blockReleaseCount)
			{
				break;
			}
			sameX = 0;
		}
		for (int j = startY; j <= endY; j++)
		{
			Block block = blocks[j, center.indexX];
			if (block.blockColor == center.blockColor && block.status == Block.Status.Wait && blockAttributeList[block.type].sameCheckFlag && !block.releaseFlag)
			{
				sameY++;
				continue;
			}
			if (sameY >= blockReleaseCount)
			{
				break;
			}
			sameY = 0;
		}
		if (sameX >= blockReleaseCount || sameY >= blockReleaseCount)
		{
			return true;
		}
		return false;
	}

	public void BlockSwap(Block blockA, Block blockB)
	{
		BlockSwap(blockA, blockB, true);
	}

	/// <summary>
	/// Exchanges the contents of two cells: colour, status, release flag, pending changeType, drag
	/// offset, scale, life points and type. indexX and indexY stay put, so each Block object keeps
	/// its cell. With spriteChangeFlag false, colours are set directly rather than through
	/// ChangeBlockColor, which SwapSuccess uses for its trial swap.
	/// </summary>
	public void BlockSwap(Block blockA, Block blockB, bool spriteChangeFlag)
	{
		intTemp = blockA.blockColor;
		if (spriteChangeFlag)
		{
			blockA.ChangeBlockColor(blockB.blockColor);
			blockB.ChangeBlockColor(intTemp);
		}
		else
		{
			blockA.blockColor = blockB.blockColor;
			blockB.blockColor = intTemp;
		}
		statusTemp = blockA.status;
		blockA.status = blockB.status;
		blockB.status = statusTemp;
		bool releaseFlag = blockA.releaseFlag;
		blockA.releaseFlag = blockB.releaseFlag;
		blockB.releaseFlag = releaseFlag;
		intTemp = blockA.changeType;
		blockA.changeType = blockB.changeType;
		blockB.changeType = intTemp;
		vecTemp = blockA.blockPos;
		blockA.blockPos = blockB.blockPos;
		blockB.blockPos = vecTemp;
		vecTemp = blockA.transform.localScale;
		blockA.transform.localScale = blockB.transform.localScale;
		blockB.transform.localScale = vecTemp;
		intTemp = blockA.lifePoint;
		blockA.lifePoint = blockB.lifePoint;
		blockB.lifePoint = intTemp;
		intTemp = blockA.type;
		// The type is swapped last, after intTemp has been reused for the earlier fields.
		blockA.SetType(blockB.type, spriteChangeFlag, false);
		blockB.SetType(intTemp, spriteChangeFlag, false);
	}

	private void InitJudge()
	{
		judgeFlag = false;
		fallTotal = 0;
	}

	/// <summary>
	/// Every judgeSpan seconds, or when a judge pass is requested, it fills waiting Empty cells and
	/// lets blocks slide diagonally into empty cells below. A requested pass then waits until no
	/// swap or fall is in progress before calling Judge and notifying judgeTimingCallMethodList.
	/// </summary>
	private void UpdateJudge()
	{
		bool spanElapsed = false;
		judgeTimer += Time.deltaTime;
		if (judgeTimer >= judgeSpan)
		{
			judgeTimer = 0f;
			spanElapsed = true;
		}
		if (spanElapsed || judgeFlag)
		{
			for (int i = 0; i < blockTotalX; i++)
			{
				// Each column is scanned bottom to top, so filling a lower hole happens before the
				// cells above it are looked at.
				for (int y = blockTotalY - 1; y >= 0; y--)
				{
					if (blockAttributeList[blocks[y, i].type].emptyFlag && blocks[y, i].status == Block.Status.Wait)
					{
						BlockReleaseAndCreate(i, y);
					}
				}
			}
			for (int j = 0; j < blockTotalX; j++)
			{
				for (int y = blockTotalY - 1; y >= 0; y--)
				{
					// The bottom row has nothing below it, and fixed types never slide.
					if (!blockAttributeList[blocks[y, j].type].fallFlag || y >= blockTotalY - 1)
					{
						continue;
					}
					Block block = null;
					bool slide = false;
					// The right side is tried with a one-in-two chance, and the left side with
					// another one-in-two chance if the right did not qualify. A side qualifies
					// only if the cell below it is a waiting Empty cell and the cell beside it is
					// not falling.
					if (j < blockTotalX - 1 && Random.Range(0, 2) == 0)
					{
						block = blocks[y + 1, j + 1];
						if (blockAttributeList[block.type].emptyFlag && block.status == Block.Status.Wait && blocks[y, j + 1].status != Block.Status.Fall)
						{
							slide = true;
						}
					}
					if (!slide && j > 0 && Random.Range(0, 2) == 0)
					{
						block = blocks[y + 1, j - 1];
						if (blockAttributeList[block.type].emptyFlag && block.status == Block.Status.Wait && blocks[y, j - 1].status != Block.Status.Fall)
						{
							slide = true;
						}
					}
					if (slide && blocks[y, j].status == Block.Status.Wait && block.status == Block.Status.Wait)
					{
						BlockSwap(blocks[y, j], block);
						blocks[y, j].SwapStart(block, true, iTween.EaseType.linear);
						block.SwapStart(blocks[y, j], true, iTween.EaseType.linear);
					}
				}
			}
		}
		if (!judgeFlag)
		{
			return;
		}
		if (fallTotal <= 0 && swapTotal <= 0)
		{
			// Negative counts are logged and then set back to zero along with the others.
			if (fallTotal < 0)
			{
				Debug.LogError("fallTotal = " + fallTotal);
			}
			if (swapTotal < 0)
			{
				Debug.LogError("swapTotal = " + swapTotal);
			}
			fallTotal = 0;
			swapTotal = 0;
			fallWaitTime = 0f;
			judgeFlag = false;
			Judge();
			for (int k = 0; k < judgeTimingCallMethodList.Count; k++)
			{
				judgeTimingCallMethodList[k].Send();
			}
			return;
		}
		// If swaps or falls have not finished within 20 seconds, the counters are forced to zero
		// and every tween is stopped with its cell set to Wait. judgeFlag stays set, so Judge runs
		// on the next frame.
		fallWaitTime += Time.deltaTime;
		float fallWaitLimit = 20f;
		if (!(fallWaitTime > fallWaitLimit))
		{
			return;
		}
		Debug.LogError("fallWaitTime > " + fallWaitLimit);
		fallTotal = 0;
		swapTotal = 0;
		for (int l = 0; l < blockTotalX; l++)
		{
			for (int m = 0; m < blockTotalY; m++)
			{
				iTween.Stop(blocks[m, l].gameObject);
				blocks[m, l].status = Block.Status.Wait;
			}
		}
	}

	/// <summary>
	/// Finds matches in three passes. First it applies pending type changes and starts auto-release
	/// and clear-block tweens. Then it scans rows and columns for runs of waiting, matchable blocks
	/// of one colour, using BlockReleaseStartX and BlockReleaseStartY. Last, it carries out the
	/// horizontal results that were deferred so the column scan could see them.
	/// </summary>
	private void Judge()
	{
		int same = 0;
		int sameColor = 0;
		for (int i = 0; i < blockTotalY; i++)
		{
			for (int j = 0; j < blockTotalX; j++)
			{
				if (blocks[i, j].changeTypeTemp != 0)
				{
					blocks[i, j].TypeChangeTweenStart(blocks[i, j].changeTypeTemp);
				}
				if (blockAttributeList[blocks[i, j].type].autoRelease)
				{
					blocks[i, j].ReleaseTweenStart();
				}
				if (blockAttributeList[blocks[i, j].type].clearBlockFlag)
				{
					blocks[i, j].ClearBlockTweenStart();
				}
			}
		}
		for (int k = 0; k < blockTotalY; k++)
		{
			for (int l = 0; l < blockTotalX; l++)
			{
				// A run counter of zero means a new run starts here, so its colour is taken from
				// this cell.
				if (same == 0)
				{
					sameColor = blocks[k, l].blockColor;
				}
				if (blocks[k, l].blockColor == sameColor && blocks[k, l].status == Block.Status.Wait && blockAttributeList[blocks[k, l].type].sameCheckFlag)
				{
					same++;
					continue;
				}
				// l is the first cell after the run, so the run occupies columns l - same to l - 1.
				// The block that broke the run starts a new run of 1 only if it is matchable.
				BlockReleaseStartX(l, k, same);
				same = ((!blockAttributeList[blocks[k, l].type].sameCheckFlag) ? 0 : 1);
				sameColor = blocks[k, l].blockColor;
			}
			// A run that reaches the end of the row is closed with x equal to blockTotalX.
			BlockReleaseStartX(blockTotalX, k, same);
			same = 0;
		}
		for (int m = 0; m < blockTotalX; m++)
		{
			for (int n = 0; n < blockTotalY; n++)
			{
				if (same == 0)
				{
					sameColor = blocks[n, m].blockColor;
				}
				if (blocks[n, m].blockColor == sameColor && blocks[n, m].status == Block.Status.Wait && blockAttributeList[blocks[n, m].type].sameCheckFlag)
				{
					same++;
					continue;
				}
				BlockReleaseStartY(m, n, same);
				same = ((!blockAttributeList[blocks[n, m].type].sameCheckFlag) ? 0 : 1);
				sameColor = blocks[n, m].blockColor;
			}
			BlockReleaseStartY(m, blockTotalY, same);
			same = 0;
		}
		// Horizontal marks are applied only now, after the column scan has had the chance to turn
		// a row-and-column crossing into a Bomb and clear its marks. A cell chosen for a special
		// type changes type instead of being released.
		for (int i = 0; i < blockTotalY; i++)
		{
			for (int j = 0; j < blockTotalX; j++)
			{
				if (blocks[i, j].specialCreateSameXType != -1)
				{
					blocks[i, j].TypeChangeTweenStart(blocks[i, j].specialCreateSameXType);
					blocks[i, j].xReleaseFlag = false;
				}
				if (blocks[i, j].xReleaseFlag)
				{
					blocks[i, j].ReleaseTweenStart();
				}
				blocks[i, j].xReleaseFlag = false;
				blocks[i, j].specialCreateSameXType = -1;
			}
		}
		judgeFlag = false;
	}

	/// <summary>
	/// Handles a horizontal run of same cells ending just left of column x. Every cell is marked
	/// for release, and one cell is chosen to become a special type: the previous swap or catch
	/// cell if it is in the run, otherwise the leftmost cell. The type is the first attribute
	/// index, in list order, whose specialCreateSameX is at or below same. For example, a run of 5
	/// beats no threshold lower in the list than LineYRelease's 5, so LineYRelease is chosen.
	/// </summary>
	private void BlockReleaseStartX(int x, int y, int same)
	{
		bool specialCreated = false;
		if (same < blockReleaseCount)
		{
			return;
		}
		for (int i = 0; i < same; i++)
		{
			for (int j = 0; j < blockAttributeList.Count; j++)
			{
				if (blockAttributeList[j].specialCreateSameX <= same && !specialCreated && ((swapBlockPrev != null && blocks[y, x - i - 1].indexX == swapBlockPrev.indexX && blocks[y, x - i - 1].indexY == swapBlockPrev.indexY) || (catchBlockPrev != null && blocks[y, x - i - 1].indexX == catchBlockPrev.indexX && blocks[y, x - i - 1].indexY == catchBlockPrev.indexY) || i == same - 1))
				{
					blocks[y, x - i - 1].specialCreateSameXType = j;
					blocks[y, x - i - 1].xReleaseFlag = true;
					specialCreated = true;
					break;
				}
			}
			blocks[y, x - i - 1].xReleaseFlag = true;
		}
	}

	/// <summary>
	/// Vertical version, covering the cells above row y, bottom upward, acting at once instead of
	/// deferring. A cell already marked by a horizontal run becomes the first specialCreateCross
	/// type (Bomb) and loses its horizontal marks. One other cell may take a type meeting
	/// specialCreateSameY, chosen by the same rule as the horizontal case. Every remaining cell
	/// starts its release.
	/// </summary>
	private void BlockReleaseStartY(int x, int y, int same)
	{
		bool specialCreated = false;
		if (same < blockReleaseCount)
		{
			return;
		}
		for (int i = 0; i < same; i++)
		{
			bool typeChanged = false;
			for (int j = 0; j < blockAttributeList.Count; j++)
			{
				if (blockAttributeList[j].specialCreateCross && blocks[y - i - 1, x].xReleaseFlag)
				{
					blocks[y - i - 1, x].TypeChangeTweenStart(j);
					blocks[y - i - 1, x].specialCreateSameXType = -1;
					blocks[y - i - 1, x].xReleaseFlag = false;
					specialCreated = true;
					typeChanged = true;
					break;
				}
				if (blockAttributeList[j].specialCreateSameY <= same && !specialCreated && ((swapBlockPrev != null && blocks[y - i - 1, x].indexX == swapBlockPrev.indexX && blocks[y - i - 1, x].indexY == swapBlockPrev.indexY) || (catchBlockPrev != null && blocks[y - i - 1, x].indexX == catchBlockPrev.indexX && blocks[y - i - 1, x].indexY == catchBlockPrev.indexY) || i == same - 1))
				{
					blocks[y - i - 1, x].TypeChangeTweenStart(j);
					specialCreated = true;
					typeChanged = true;
					break;
				}
			}
			if (!typeChanged)
			{
				blocks[y - i - 1, x].ReleaseTweenStart();
			}
		}
	}

	/// <summary>
	/// Starts with no release round pending and one zero count per colour.
	/// </summary>
	private void InitBlockRelease()
	{
		releaseFlag = false;
		releaseFinish = 0;
		releaseTotal = 0;
		for (int i = 0; i < spriteNames.Count; i++)
		{
			colorReleaseCounts.Add(0);
		}
	}

	/// <summary>
	/// Waits while a block is held or while no release round is pending. When releaseFinish reaches
	/// releaseTotal it counts a combo and refills the board. If that takes more than 3 seconds, it
	/// logs the counts and forces the round to finish on the next frame.
	/// </summary>
	private void UpdateBlockRelease()
	{
		if (swapTotal != 0 || releaseTotal <= 0)
		{
			return;
		}
		if (releaseFinish >= releaseTotal)
		{
			releaseWaitTime = 0f;
			comboCount++;
			ReleaseFinish();
			return;
		}
		releaseWaitTime += Time.deltaTime;
		if (releaseWaitTime > 3f)
		{
			Debug.LogError("releaseWaitTime > 3");
			Debug.LogError("releaseFinish = " + releaseFinish);
			Debug.LogError("releaseTotal = " + releaseTotal);
			releaseFinish = releaseTotal;
		}
	}

	/// <summary>
	/// Ends a release round. Side-release blocks next to a releasing ordinary block lose a life,
	/// explode, or are deferred. Effects play for every releasing block. Empty cells are marked so
	/// they get filled too. Releasing cells are then refilled from above, after which the release
	/// callbacks and the sound run, the counters reset and a new judge pass is requested.
	/// </summary>
	private void ReleaseFinish()
	{
		List<Block> releaseSpecialBlockList = null;
		for (int i = 0; i < blockTotalX; i++)
		{
			for (int j = 0; j < blockTotalY; j++)
			{
				if (!blockAttributeList[blocks[j, i].type].sideReleaseFlag)
				{
					continue;
				}
				// Only a releasing neighbour that is not itself side-release counts, so blocks
				// marked in this pass do not set off other side-release blocks later in the same
				// scan.
				if ((j > 0 && blocks[j - 1, i].releaseFlag && !blockAttributeList[blocks[j - 1, i].type].sideReleaseFlag) || (j < blockTotalY - 1 && blocks[j + 1, i].releaseFlag && !blockAttributeList[blocks[j + 1, i].type].sideReleaseFlag) || (i > 0 && blocks[j, i - 1].releaseFlag && !blockAttributeList[blocks[j, i - 1].type].sideReleaseFlag) || (i < blockTotalX - 1 && blocks[j, i + 1].releaseFlag && !blockAttributeList[blocks[j, i + 1].type].sideReleaseFlag))
				{
					if (blockAttributeList[blocks[j, i].type].specialBlockToHinderList.Count > 0)
					{
						if (releaseSpecialBlockList == null)
						{
							releaseSpecialBlockList = new List<Block>();
						}
						releaseSpecialBlockList.Add(blocks[j, i]);
						continue;
					}
					blocks[j, i].AddLife(-1);
					if (blocks[j, i].lifePoint > 0)
					{
						damageEffect.Create(blocks[j, i]);
					}
					else
					{
						blocks[j, i].releaseFlag = true;
						ReleaseEffect.Create(blocks[j, i]);
					}
				}
			}
		}
		// particleFlag is set after the check, so a block's explosion particles are skipped the
		// first time it reaches this point and play on later rounds.
		for (int k = 0; k < blockTotalX; k++)
		{
			for (int l = 0; l < blockTotalY; l++)
			{
				if (blocks[l, k].releaseFlag)
				{
					if (blocks[l, k].particleFlag)
					{
						if (blockAttributeList[blocks[l, k].type].explosionMaterial != null)
						{
							blocks[l, k].plateExplosion.renderer.material = blockAttributeList[blocks[l, k].type].explosionMaterial;
							blocks[l, k].plateExplosion.Play();
						}
						if (blockAttributeList[blocks[l, k].type].bigParticleMaterialList.Count > 0)
						{
							blocks[l, k].bigParticle.renderer.material = blockAttributeList[blocks[l, k].type].bigParticleMaterialList[blocks[l, k].blockColor];
							blocks[l, k].bigParticle.Play();
						}
					}
					blocks[l, k].particleFlag = true;
					if (blockAttributeList[blocks[l, k].type].enemyFlag)
					{
						enemyTotal--;
						EnemyExplosion.Create(blocks[l, k]);
					}
				}
			}
		}
		for (int m = 0; m < blockTotalX; m++)
		{
			for (int n = 0; n < blockTotalY; n++)
			{
				if (blockAttributeList[blocks[n, m].type].emptyFlag)
				{
					blocks[n, m].releaseFlag = true;
				}
			}
		}
		// Columns are processed bottom to top. After a refill the cell holds what fell into it,
		// which may also be releasing, so the loop repeats until the cell is settled.
		for (int x = 0; x < blockTotalX; x++)
		{
			for (int y = blockTotalY - 1; y >= 0; y--)
			{
				if (blocks[y, x].releaseFlag)
				{
					BlockReleaseAndCreate(x, y);
					while (blocks[y, x].releaseFlag)
					{
						BlockReleaseAndCreate(x, y);
					}
				}
			}
		}
		for (int i = 0; i < blockReleaseFuncs.Count; i++)
		{
			blockReleaseFuncs[i].Invoke();
		}
		if (!SaveData.instance.data.muteFlag)
		{
			// Pitch rises 0.1 per combo from 0.7: combo 1 gives 0.8, and combo 6 or more is capped
			// at 1.3.
			releaseSound.pitch = 0.7f + 0.1f * comboCount;
			if (releaseSound.pitch > 1.3f)
			{
				releaseSound.pitch = 1.3f;
			}
			releaseSound.PlayDelayed(0.1f);
		}
		releaseFinish = 0;
		releaseTotal = 0;
		releaseFlag = false;
		judgeFlag = true;
		// Deferred blocks start their release only after the round's counters have been reset.
		if (releaseSpecialBlockList != null)
		{
			for (int i = 0; i < releaseSpecialBlockList.Count; i++)
			{
				releaseSpecialBlockList[i].ReleaseTweenStart();
			}
		}
	}

	/// <summary>
	/// Removes or converts the content of one cell and refills it from above. After sending the
	/// type's release-finish calls, a pending changeType or a releaseChangeType entry converts the
	/// block in place. Otherwise the content is bubbled up the column by successive BlockSwaps,
	/// each lower cell taking the block above and starting its fall. The topmost cell reached is
	/// reset as a new random block that falls in from above the board.
	/// </summary>
	public void BlockReleaseAndCreate(int idxX, int idxY)
	{
		for (int i = 0; i < blockAttributeList[blocks[idxY, idxX].type].releaseFinishMethodList.Count; i++)
		{
			blockAttributeList[blocks[idxY, idxX].type].releaseFinishMethodList[i].Send();
		}
		if (blocks[idxY, idxX].changeType != 0)
		{
			blocks[idxY, idxX].releaseFlag = false;
			blocks[idxY, idxX].sprite.transform.localEulerAngles = Vector3.zero;
			blocks[idxY, idxX].sprite.transform.localScale = blockAttributeList[blocks[idxY, idxX].type].spriteScale;
			blocks[idxY, idxX].SetType(blocks[idxY, idxX].changeType);
			blocks[idxY, idxX].changeType = 0;
			return;
		}
		if (blockAttributeList[blocks[idxY, idxX].type].releaseChangeType.Count > 0)
		{
			int index = Random.Range(0, blockAttributeList[blocks[idxY, idxX].type].releaseChangeType.Count);
			blocks[idxY, idxX].releaseFlag = false;
			blocks[idxY, idxX].sprite.transform.localEulerAngles = Vector3.zero;
			blocks[idxY, idxX].sprite.transform.localScale = blockAttributeList[blocks[idxY, idxX].type].spriteScale;
			blocks[idxY, idxX].SetType(blockAttributeList[blocks[idxY, idxX].type].releaseChangeType[index]);
			return;
		}
		// Only matchable types add to the per-colour release counts.
		if (blockAttributeList[blocks[idxY, idxX].type].sameCheckFlag)
		{
			colorReleaseCounts[blocks[idxY, idxX].blockColor]++;
		}
		Block block = blocks[idxY, idxX];
		for (int j = idxY - 1; j >= 0; j--)
		{
			// Pass-through cells (Empty, Hide, Wall, ColorEnemy2) are skipped, so the block above
			// them falls past them.
			if (blockAttributeList[blocks[j, idxX].type].throughFlag)
			{
				continue;
			}
			// Blocked by a fixed or swapping block, the emptied cell becomes Empty and nothing is
			// pulled down, until a later judge sweep fills it.
			if (!blockAttributeList[blocks[j, idxX].type].fallFlag || blocks[j, idxX].status == Block.Status.Swap)
			{
				block.SetType(16);
				block.releaseFlag = false;
				block.sprite.transform.localEulerAngles = Vector3.zero;
				block.sprite.transform.localPosition = blocks[j, idxX].blockPos;
				block.sprite.transform.localScale = blockAttributeList[block.type].spriteScale;
				return;
			}
			BlockSwap(block, blocks[j, idxX]);
			// A cell that is already falling was counted once already, so fallTotal rises only for
			// cells that were waiting.
			if (block.status == Block.Status.Wait)
			{
				fallTotal++;
			}
			block.status = Block.Status.Fall;
			// Starts the sprite at its old height: a block pulled from two rows up, past a
			// pass-through cell, gets 2 * blockOffsetY added.
			block.blockPosY += blockOffsetY * (block.indexY - j);
			block.sprite.transform.localEulerAngles = Vector3.zero;
			block.sprite.transform.localScale = blockAttributeList[block.type].spriteScale;
			block.sprite.transform.localPosition = block.blockPos;
			vecTemp = block.hideSprite.transform.localPosition;
			vecTemp = block.blockPos;
			vecTemp.z -= 2f;
			block.hideSprite.transform.localPosition = vecTemp;
			block = blocks[j, idxX];
		}
		if (block.status == Block.Status.Wait)
		{
			fallTotal++;
		}
		block.ChangeBlockColor(Random.Range(0, blockColorTotal));
		block.TypeRandom();
		block.status = Block.Status.Fall;
		block.releaseFlag = false;
		// The new block starts one row plus blockCreateHeight above its cell.
		block.blockPosY += blockOffsetY + blockCreateHeight;
		block.sprite.transform.localEulerAngles = Vector3.zero;
		block.sprite.transform.localPosition = block.blockPos;
		block.sprite.transform.localScale = blockAttributeList[block.type].spriteScale;
		vecTemp = block.hideSprite.transform.localPosition;
		vecTemp = block.blockPos;
		vecTemp.z -= 2f;
		block.hideSprite.transform.localPosition = vecTemp;
		// While fewer clear blocks exist than the stage allows, the new block may become a Clear
		// block of a colour whose target has not been met, picked at random among those colours.
		if (clearBlockExist < clearBlockExistMax)
		{
			List<int> list = new List<int>();
			if (clearBlockATotal > clearBlockAExist)
			{
				list.Add(0);
			}
			if (clearBlockBTotal > clearBlockBExist)
			{
				list.Add(1);
			}
			if (clearBlockCTotal > clearBlockCExist)
			{
				list.Add(2);
			}
			if (list.Count > 0)
			{
				int blockColor = list[Random.Range(0, list.Count)];
				block.ChangeBlockColor(blockColor);
				block.SetType(13);
				switch (blockColor)
				{
				case 0:
					clearBlockAExist++;
					break;
				case 1:
					clearBlockBExist++;
					break;
				case 2:
					clearBlockCExist++;
					break;
				}
				clearBlockExist++;
			}
		}
	}

	private void InitCombo()
	{
		comboCount = 0;
	}

	/// <summary>
	/// Runs once the board goes idle after at least one release round. Each waiting autoMove block
	/// steps to a random waiting, swappable neighbour (up to 10 tries), each autoColorChange block
	/// takes a random colour and requests a judge pass, and each autoLongSwap block swaps with a
	/// random waiting, swappable cell anywhere (up to 10 tries). Then the combo-finish calls are
	/// sent.
	/// </summary>
	private void UpdateCombo()
	{
		if (comboCount <= 0 || fallTotal != 0 || releaseTotal != 0 || swapTotal != 0)
		{
			return;
		}
		comboCount = 0;
		for (int i = 0; i < blockTotalX; i++)
		{
			for (int j = 0; j < blockTotalY; j++)
			{
				if (blockAttributeList[blocks[j, i].type].autoMoveFlag && blocks[j, i].status == Block.Status.Wait)
				{
					for (int tries = 0; tries < 10; tries++)
					{
						Block block = blocks[j, i];
						Block neighbour = null;
						switch (Random.Range(0, 4))
						{
						case 0:
							if (j > 0)
							{
								neighbour = blocks[j - 1, i];
							}
							break;
						case 1:
							if (j < blockTotalY - 1)
							{
								neighbour = blocks[j + 1, i];
							}
							break;
						case 2:
							if (i > 0)
							{
								neighbour = blocks[j, i - 1];
							}
							break;
						case 3:
							if (i < blockTotalX - 1)
							{
								neighbour = blocks[j, i + 1];
							}
							break;
						}
						if (neighbour == null)
						{
							continue;
						}
						if (neighbour.status != Block.Status.Wait || !blockAttributeList[neighbour.type].swapPossible)
						{
							continue;
						}
						BlockSwap(block, neighbour);
						block.SwapStart(neighbour, true);
						neighbour.SwapStart(block, true);
						break;
					}
				}
				if (blockAttributeList[blocks[j, i].type].autoColorChangeFlag && blocks[j, i].status == Block.Status.Wait)
				{
					blocks[j, i].ChangeBlockColor(Random.Range(0, blockAttributeList[blocks[j, i].type].spriteNames.Count));
					blocks[j, i].UpdateParticle();
					blocks[j, i].bonusParticle.renderer.material = blockAttributeList[blocks[j, i].type].bonusParticleMaterialList[blocks[j, i].blockColor];
					blocks[j, i].particle.Play();
					judgeFlag = true;
				}
				if (!blockAttributeList[blocks[j, i].type].autoLongSwapFlag || blocks[j, i].status != Block.Status.Wait)
				{
					continue;
				}
				for (int tries = 0; tries < 10; tries++)
				{
					Block block = blocks[j, i];
					Block target = blocks[Random.Range(0, blockTotalY), Random.Range(0, blockTotalX)];
					if (target.status != Block.Status.Wait || !blockAttributeList[target.type].swapPossible)
					{
						continue;
					}
					block.particle.renderer.material = blockAttributeList[block.type].particleMaterialList[block.blockColor];
					block.particle.Play();
					BlockSwap(block, target);
					block.SwapStart(target, true);
					target.SwapStart(block, true);
					break;
				}
			}
		}
		for (int m = 0; m < comboFinishCallMethodList.Count; m++)
		{
			comboFinishCallMethodList[m].Send();
		}
	}

	/// <summary>
	/// Restores the scale of any highlighted hint pair and hides the mark.
	/// </summary>
	private void InitHint()
	{
		if (hintBlockA != null)
		{
			hintBlockA.sprite.transform.localScale = blockAttributeList[hintBlockA.type].spriteScale;
			hintBlockB.sprite.transform.localScale = blockAttributeList[hintBlockB.type].spriteScale;
			hintBlockA = null;
			hintBlockB = null;
		}
		if (hintMark.gameObject.activeSelf)
		{
			hintMark.gameObject.SetActive(false);
		}
		hintTimer = 0f;
	}

	/// <summary>
	/// On an idle board it searches once for valid moves, checking every vertical and horizontal
	/// neighbour pair with SwapSuccess, and keeps one at random. If none exists it plays an effect
	/// on Normal cells and calls CreateBlocks to recolour the board. After hintTime seconds of
	/// idling it shows and pulses the pair. Any activity resets the timer, restores the pair and
	/// requests a new search.
	/// </summary>
	private void UpdateHint()
	{
		if (fallTotal == 0 && releaseTotal == 0 && swapTotal == 0)
		{
			if (cantSameCheckFlag)
			{
				bool hintFound = false;
				for (int i = 1; i < blockTotalY; i++)
				{
					for (int j = 0; j < blockTotalX; j++)
					{
						if (SwapSuccess(blocks[i, j], blocks[i - 1, j]))
						{
							hintBlockAList.Add(blocks[i, j]);
							hintBlockBList.Add(blocks[i - 1, j]);
							hintFound = true;
						}
					}
				}
				for (int k = 0; k < blockTotalY; k++)
				{
					for (int l = 1; l < blockTotalX; l++)
					{
						if (SwapSuccess(blocks[k, l], blocks[k, l - 1]))
						{
							hintBlockAList.Add(blocks[k, l]);
							hintBlockBList.Add(blocks[k, l - 1]);
							hintFound = true;
						}
					}
				}
				if (hintFound)
				{
					int index = Random.Range(0, hintBlockAList.Count);
					hintBlockA = hintBlockAList[index];
					hintBlockB = hintBlockBList[index];
					hintBlockAList.Clear();
					hintBlockBList.Clear();
				}
				else
				{
					for (int m = 0; m < blockTotalY; m++)
					{
						for (int n = 0; n < blockTotalX; n++)
						{
							if (blocks[m, n].type == 0)
							{
								TypeChangeEffect.Create(blocks[m, n]);
							}
						}
					}
					// firstCreate is false here, so this only rerolls colours and keeps every
					// type.
					CreateBlocks();
				}
				// Cleared even after a reshuffle, so the new board is not searched for a hint
				// until the board has been busy again.
				cantSameCheckFlag = false;
			}
			if (!(hintBlockA != null))
			{
				return;
			}
			hintTimer += Time.deltaTime;
			if (!(hintTimer >= hintTime))
			{
				return;
			}
			if (!hintMark.gameObject.activeSelf)
			{
				hintMark.gameObject.SetActive(true);
				vecTemp = hintMark.transform.localPosition;
				vecTemp = (hintBlockA.transform.localPosition + hintBlockB.transform.localPosition) / 2f;
				vecTemp.z += -10f;
				hintMark.transform.localPosition = vecTemp;
				// The mark sits halfway between the pair, 10 units nearer the camera, and is
				// turned 90 degrees when the pair lies side by side.
				hintMark.transform.localEulerAngles = ((hintBlockA.indexX - hintBlockB.indexX != 0) ? (Vector3.forward * 90f) : Vector3.zero);
			}
			// Sine 1 scales the pair to 1.25 with a fully opaque mark; sine minus 1 gives 0.75 and
			// an invisible mark.
			float pulse = Mathf.Sin(catchCurve);
			hintBlockA.sprite.transform.localScale = blockAttributeList[hintBlockA.type].spriteScale * (1f + pulse * 0.25f);
			hintBlockB.sprite.transform.localScale = blockAttributeList[hintBlockB.type].spriteScale * (1f + pulse * 0.25f);
			hintMark.color = new Color(1f, 1f, 1f, 0.5f + pulse * 0.5f);
		}
		else
		{
			cantSameCheckFlag = true;
			hintTimer = 0f;
			if (hintBlockA != null)
			{
				hintBlockA.sprite.transform.localScale = blockAttributeList[hintBlockA.type].spriteScale;
				hintBlockB.sprite.transform.localScale = blockAttributeList[hintBlockB.type].spriteScale;
				hintBlockA = null;
				hintBlockB = null;
				if (hintMark.gameObject.activeSelf)
				{
					hintMark.gameObject.SetActive(false);
				}
			}
		}
	}

	private void InitStop()
	{
		stopFlag = false;
	}

	private void InitSlow()
	{
		if (slowUI.gameObject.activeSelf)
		{
			slowUI.gameObject.SetActive(false);
		}
		defSlowGaugeScale = slowGauge.transform.localScale;
	}

	/// <summary>
	/// Counts the slow period down in scaled time. With timeScale 0.2 and a time of 2, it lasts
	/// about 10 real seconds. The logo fades by 3 * fixedDeltaTime each frame and the gauge shrinks
	/// from 1 to 0. At the end, normal speed returns and the slow UI is hidden.
	/// </summary>
	private void UpdateSlow()
	{
		if (slowTimer > 0f)
		{
			slowTimer -= Time.deltaTime;
			if (showSlowGauge)
			{
				slowTimeLogo.color -= new Color(0f, 0f, 0f, 3f) * Time.fixedDeltaTime;
				slowGauge.transform.localScale = new Vector3(slowTimer / slowTime, 1f, 1f);
			}
			if (slowTimer <= 0f)
			{
				slowTimer = 0f;
				slowTimeLogo.color = new Color(1f, 1f, 1f, 0f);
				Time.timeScale = 1f;
				slowParticle.Stop();
				if (slowUI.gameObject.activeSelf)
				{
					slowUI.gameObject.SetActive(false);
				}
			}
		}
	}

	public void SlowStart(float timeScale, float time)
	{
		SlowStart(timeScale, time, false);
	}

	/// <summary>
	/// Sets the time scale and starts the countdown. A new call replaces any slow period already
	/// running. The logo alpha starts at 4, above full opacity, so it fades only after dropping
	/// below 1.
	/// </summary>
	public void SlowStart(float timeScale, float time, bool showSlowGauge)
	{
		Time.timeScale = timeScale;
		slowTime = (slowTimer = time);
		slowParticle.Play();
		this.showSlowGauge = showSlowGauge;
		if (showSlowGauge)
		{
			if (!slowUI.gameObject.activeSelf)
			{
				slowUI.gameObject.SetActive(true);
			}
			slowTimeLogo.color = new Color(1f, 1f, 1f, 4f);
			slowGauge.transform.localScale = defSlowGaugeScale;
		}
	}

	/// <summary>
	/// Shows the notice and restarts both its tweens from the beginning.
	/// </summary>
	public void SetMoves5Left()
	{
		if (!Moves5Left.activeSelf)
		{
			Moves5Left.SetActive(true);
		}
		Moves5Left.GetComponent<TweenScale>().Reset();
		Moves5Left.GetComponent<TweenAlpha>().Reset();
		Moves5Left.GetComponent<TweenScale>().Play(true);
		Moves5Left.GetComponent<TweenAlpha>().Play(true);
	}

	private void FinishMoves5Left()
	{
		if (Moves5Left.activeSelf)
		{
			Moves5Left.SetActive(false);
		}
	}

	private void InitBossGauge()
	{
		bossGaugeOriginal.gameObject.SetActive(false);
	}

	/// <summary>
	/// Clones the hidden template gauge beside it. The first gauge takes the template's position;
	/// when others exist, the existing ones are re-spaced 90 units apart along x. The gauge is
	/// stored on the block's type attribute, so every block of that type shares it, and a later
	/// gauge for the same type replaces the reference.
	/// </summary>
	public void CreateBossGauge(string faceSpriteName, Block block)
	{
		BossGauge bossGauge = Object.Instantiate(bossGaugeOriginal) as BossGauge;
		bossGauge.gameObject.SetActive(true);
		bossGauge.transform.parent = bossGaugeOriginal.transform.parent;
		bossGauge.transform.localScale = bossGaugeOriginal.transform.localScale;
		if (bossGauges.Count == 0)
		{
			bossGauge.transform.localPosition = bossGaugeOriginal.transform.localPosition;
		}
		else
		{
			for (int i = 0; i < bossGauges.Count; i++)
			{
				bossGauges[i].transform.localPosition = Vector3.right * i * 90f;
			}
		}
		bossGauge.face.spriteName = faceSpriteName;
		bossGauges.Add(bossGauge);
		blockAttributeList[block.type].bossGauge = bossGauge;
	}
}
