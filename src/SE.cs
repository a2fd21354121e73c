/*
 * Plays sound effects by index through a singleton. SetData must run first to fill SEData with
 * pairs of source and volume weight. Play, PlayOne and Stop then look up pair num.
 */
using UnityEngine;
using System.Collections;

public class SE : MonoBehaviour {
 
	public static SE data;
	public AudioSource SEtap,SEwalk,SEturn,SEattack,SEcritical,SEencount,SEbattleend,SEheal,SElvup,SEget,SEbreak,SEintower;
	ArrayList SEData = new ArrayList();
	float volume = 0.04f;

	void Awake () {
		// Only the first instance to wake becomes SE.data.
		if(data == null){
			data = this;
		}
	}

	public void SetData(){
		// The order fixes the indexes, from 0 for SEtap to 11 for SEintower; calling SetData again
		// appends copies behind the first set.
		SEData.Add(SEtap);
		SEData.Add(20);
		SEData.Add(SEwalk);
		SEData.Add(20);
		SEData.Add(SEturn);
		SEData.Add(20);
		SEData.Add(SEattack);
		SEData.Add(20);
		SEData.Add(SEcritical);
		SEData.Add(20);
		SEData.Add(SEencount);
		SEData.Add(160);
		SEData.Add(SEbattleend);
		SEData.Add(20);
		SEData.Add(SEheal);
		SEData.Add(40);
		SEData.Add(SElvup);
		SEData.Add(15);
		SEData.Add(SEget);
		SEData.Add(20);
		SEData.Add(SEbreak);
		SEData.Add(20);
		SEData.Add(SEintower);
		SEData.Add(10);
	}

	public void Play(int num){
		if(Save.data.sound_on==0){
			return;
		}
		AudioSource data;
		data = (AudioSource)SEData[num*2];
		// Volume is 0.04 times the weight; for example, 0.04*20 = 0.8.
		data.volume = volume*(int)SEData[num*2+1];
		data.Play();
	}
	public void PlayOne(int num){
		if(Save.data.sound_on==0){
			return;
		}
		AudioSource data;
		data = (AudioSource)SEData[num*2];
		data.volume = volume*(int)SEData[num*2+1];
		// Unlike Play, this leaves a sound that is already playing running instead of restarting
		// it.
		if(!data.isPlaying){
			data.Play();
		}
	}
	/// <summary>
	/// Stop doesn't check sound_on, so it works even when sound is off.
	/// </summary>
	public void Stop(int num){
		AudioSource data;
		data = (AudioSource)SEData[num*2];
		if(data.isPlaying){
			data.Stop();
		}
	}

}
