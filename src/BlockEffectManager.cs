/*
 * Builds pools of effect objects at startup: for each effect kind it clones a source object a set
 * number of times, adds each clone to that kind's effectList and parents it under this object. The
 * static lists on ReleaseEffect, EnemyExplosion and TypeChangeEffect are cleared first; the lists
 * reached through blockManager are appended to without clearing.
 */
using UnityEngine;

public class BlockEffectManager : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before Start runs, because its effect fields are the sources that get
	/// cloned.
	/// </summary>
	public BlockManager blockManager;

	// Use this for initialization
	void Start ()
	{
		// Pool sizes: three clones for each release effect and for TypeChangeEffect, two for
		// damage effects and enemy explosions.
		int releaseEffectNum = 3;
		int otherEffectNum = 2;
		ReleaseEffect.effectList.Clear ();
		// The source is looked up only while original is null, and indexing [0] throws if no
		// object of the type is found.
		if (ReleaseEffect.original == null)
			ReleaseEffect.original = FindObjectsOfTypeIncludingAssets (typeof(ReleaseEffect))[0] as ReleaseEffect;
		for (int i = 0; i < releaseEffectNum; i++) {
			ReleaseEffect.effectList.Add (Instantiate (ReleaseEffect.original) as ReleaseEffect);
			// Index i reaches the clone just added because the list was cleared above.
			ReleaseEffect.effectList [i].transform.parent = transform;
		}
		for (int i = 0; i < releaseEffectNum; i++) {
			// The blockManager object is both the source of each clone and the owner of the list
			// that collects it.
			blockManager.lineXReleaseEffect.effectList.Add (Instantiate (blockManager.lineXReleaseEffect) as LineReleaseEffect);
			blockManager.lineXReleaseEffect.effectList [i].transform.parent = transform;
		}
		for (int i = 0; i < releaseEffectNum; i++) {
			blockManager.lineYReleaseEffect.effectList.Add (Instantiate (blockManager.lineYReleaseEffect) as LineReleaseEffect);
			blockManager.lineYReleaseEffect.effectList [i].transform.parent = transform;
		}
		for (int i = 0; i < releaseEffectNum; i++) {
			blockManager.nineReleaseEffect.effectList.Add (Instantiate (blockManager.nineReleaseEffect) as NineReleaseEffect);
			blockManager.nineReleaseEffect.effectList [i].transform.parent = transform;
		}
		for (int i = 0; i < releaseEffectNum; i++) {
			blockManager.rainbowBlockEffect.effectList.Add (Instantiate (blockManager.rainbowBlockEffect) as RainbowBlockEffect);
			blockManager.rainbowBlockEffect.effectList [i].transform.parent = transform;
		}

		for (int i = 0; i < otherEffectNum; i++) {
			blockManager.damageEffect.effectList.Add (Instantiate (blockManager.damageEffect) as DamageEffect);
			blockManager.damageEffect.effectList [i].transform.parent = transform;
		}

		//enemy
		EnemyExplosion.effectList.Clear ();
		if (EnemyExplosion.original == null)
			EnemyExplosion.original = FindObjectsOfTypeIncludingAssets (typeof(EnemyExplosion))[0] as EnemyExplosion;
		for (int i = 0; i < otherEffectNum; i++) {
			EnemyExplosion.effectList.Add (Instantiate (EnemyExplosion.original) as EnemyExplosion);
			EnemyExplosion.effectList [i].transform.parent = transform;
		}

		TypeChangeEffect.effectList.Clear ();
		if (TypeChangeEffect.original == null)
			TypeChangeEffect.original = FindObjectsOfTypeIncludingAssets (typeof(TypeChangeEffect))[0] as TypeChangeEffect;
		for (int i = 0; i < releaseEffectNum; i++) {
			TypeChangeEffect.effectList.Add (Instantiate (TypeChangeEffect.original) as TypeChangeEffect);
			TypeChangeEffect.effectList [i].transform.parent = transform;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
