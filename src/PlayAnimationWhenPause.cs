/*
 * Plays legacy AnimationStates by advancing their time manually with realtimeSinceStartup deltas,
 * so they progress independently of Time.timeScale. Three lists hold, at the same index, each
 * state, its remaining seconds and an optional end callback; every add and remove touches all
 * three together. A non-looping state ends once its remaining time drops below zero, while Loop
 * and PingPong states run until stopAnimation.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayAnimationWhenPause : MonoBehaviour {
	
	List<AnimationState> animList = new List<AnimationState>();
	List<float> animTimeFlagList = new List<float>();
	List<AnimtionEndMethod> animEndDelegateList = new List<AnimtionEndMethod>();
	
	public delegate void AnimtionEndMethod(AnimationState anim);
	
	private static PlayAnimationWhenPause _instance = null;
	public static PlayAnimationWhenPause instance
	{
		get 
		{
			if(_instance == null)
			{
				Debug.LogError("PlayAnimationWhenPause instance is null, please assgin it to a gameobject");
			}
			return _instance; 
		}
	}
	
	float lastRealTime = 0;
	
	void Awake()
	{
		if(_instance != null)
		{
			Debug.LogError("PlayAnimationWhenPause should be singleton");
			return;
		}
		
		_instance = this;
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	void OnDestroy()
	{
		if(_instance == this)
		{
			_instance = null;
		}
	}
	
	bool isContinuousAnim(AnimationState anim)
	{
		return anim.wrapMode == WrapMode.Loop || anim.wrapMode == WrapMode.PingPong;
	}
	
	void onAnimEnd(AnimationState anim, AnimtionEndMethod endMetod)
	{
		// Rewinds, disables and zeroes the weight before the callback runs; the state is already
		// out of the lists, so the callback can play it again.
		anim.time = 0;
		anim.enabled = false;
		anim.weight = 0;
		
		if(endMetod != null)
		{
			endMetod(anim);
		}
	}
	
	public void playAnimation(AnimationState anim)
	{
		if (playAnimImp(anim))
		{
			// Remaining time from the current position; e.g. length 2 and time 0.5 give 1.5. A
			// state that is already playing is ignored, so its first callback is kept.
			animTimeFlagList.Add(anim.length - anim.time);
			animEndDelegateList.Add(null);
		}
	}
	
	public void playAnimation(AnimationState anim, AnimtionEndMethod method)
	{
		if (playAnimImp(anim))
		{
			animTimeFlagList.Add(anim.length - anim.time);
			animEndDelegateList.Add(method);
		}
	}
	
	bool playAnimImp(AnimationState anim)
	{
		if (animList.Contains(anim))
		{
			return false;
		}
		
		anim.enabled = true;
		anim.weight = 1;
		
		animList.Add(anim);
		
		return true;
	}
	
	public void stopAnimation(AnimationState anim)
	{
		for (int i = 0; i < animList.Count; ++i)
		{
			if (animList[i] == anim)
			{
				AnimationState endAnim = animList[i];
				AnimtionEndMethod endMethod = animEndDelegateList[i];
				
				animList.RemoveAt(i);
				animEndDelegateList.RemoveAt(i);
				animTimeFlagList.RemoveAt(i);
				
				onAnimEnd(endAnim, endMethod);
				return;
			}
		}
	}
	
	
	void Update () 
	{
		// Real-time delta; the first frame measures from Awake.
		float deltaTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		
		// Walks backwards so RemoveAt does not skip the next entry.
		for (int i = animList.Count - 1; i >= 0; i--)
		{
			// The end check comes before advancing, so a finished clip ends one frame after its
			// remaining time turns negative.
			if (animTimeFlagList[i] < 0 && !isContinuousAnim(animList[i]))
			{
				AnimationState endAnim = animList[i];
				AnimtionEndMethod endMethod = animEndDelegateList[i];
				
				animList.RemoveAt(i);
				animEndDelegateList.RemoveAt(i);
				animTimeFlagList.RemoveAt(i);
				
				onAnimEnd(endAnim, endMethod);
				continue;
			}
			
			AnimationState anim = animList[i];
			
			anim.time = anim.time + deltaTime;
			animTimeFlagList[i] -= deltaTime;
		}
	}
}
