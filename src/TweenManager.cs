/*
 * Enables the position, scale and label components on its own object and plays particle systems
 * beneath it. Static helpers walk a hierarchy to zero tween durations. The recursive walks go
 * depth first, handling a child's descendants before the child itself, and cover only descendants
 * of the object they start from.
 */
using UnityEngine;

public class TweenManager : MonoBehaviour
{

	//全部再生.
	public void OnActiveAll() {
		OnActivePosition();
		OnActiveScale();
		OnActiveLabel();
		OnActiveParticleAllPlay();
	}

	//再生Position.
	public void OnActivePosition() {
		TweenPosition[] positions = GetComponents<TweenPosition>();
		if(positions != null) {
			for(int i = 0; i < positions.Length; i++) {
				if(positions[i]!= null) {
					positions[i].enabled = true;
				}
			}
		}
	}
	
	//再生Scale.
	public void OnActiveScale() {
		TweenScale[] scales = GetComponents<TweenScale>();
		if(scales != null) {
			for(int i = 0; i < scales.Length; i++) {
				if(scales[i]!= null) {
					scales[i].enabled = true;
				}
			}
		}
	}

	//再生Label.
	public void OnActiveLabel() {
		UILabel[] labels = GetComponents<UILabel>();
		if(labels!= null) {
			for(int i = 0; i < labels.Length; i++) {
				if(labels[i] != null) {
					labels[i].enabled = true;
				}
			}
		}
	}
	
	//再生Particle.
	public void OnActiveParticleAllPlay() {
		OnActiveParticleAllPlayRoop(gameObject);
	}
	
	public void OnActiveParticleAllPlayRoop(GameObject parent) {
		// Particle systems on the starting object itself are not played, only those of its
		// children at any depth.
		for (int i = 0; i < parent.transform.childCount; i++) {
			Transform child = parent.transform.GetChild(i);

			if (child != null)
			{
				OnActiveParticleAllPlayRoop(child.gameObject);
				if (child.particleSystem != null)
				{
					child.particleSystem.Play();
				}
			}
		}
	}

	//再生Tween.
	public void OnActiveTweenAll() {
		OnActiveTweenAllRoop(gameObject);
	}
	
	/// <summary>
	/// Calls OnActiveAll on every descendant that has a TweenManager, but not on the starting
	/// object.
	/// </summary>
	public void OnActiveTweenAllRoop(GameObject parent) {
		for (int i = 0; i < parent.transform.childCount; i++) {
			Transform child = parent.transform.GetChild(i);
			
			if (child != null)
			{
				OnActiveTweenAllRoop(child.gameObject);
				TweenManager childTweenManager = child.GetComponent<TweenManager>();
				if(childTweenManager!= null)
				{
					childTweenManager.OnActiveAll();
				}
			}
		}
	}
	
	/// <summary>
	/// Static, so it can run on any hierarchy without a TweenManager present; the root object's own
	/// tweens keep their duration.
	/// </summary>
	public static void TweenSkipAll(GameObject gameObject) {
		TweenSkipAllRoop(gameObject);
	}
	
	public static void TweenSkipAllRoop(GameObject parent) {
		for (int i = 0; i < parent.transform.childCount; i++) {
			Transform child = parent.transform.GetChild(i);
			
			if (child != null) {
				TweenSkipAllRoop(child.gameObject);
				PositionSkip(child);
				ScaleSkip(child);
			}
		}
	}
	

	public static void ScaleSkip(Transform transform)
	{
		if (transform == null)
		{
			return;
		}

		// GetComponent returns only the first TweenScale, so only that one per object gets a zero
		// duration, while OnActiveScale enables all of them.
		TweenScale tweenScale = transform.GetComponent<TweenScale>();
		if (tweenScale == null)
		{
			return;
		}
		else
		{
			tweenScale.duration = 0;
		}
	}

	public static void PositionSkip(Transform transform)
	{
		if (transform == null)
		{
			return;
		}
		
		TweenPosition tweenPosition = transform.GetComponent<TweenPosition>();
		if (tweenPosition == null)
		{
			return;
		}
		else
		{
			tweenPosition.duration = 0;
		}
	}
}
