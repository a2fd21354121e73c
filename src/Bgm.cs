/*
 * Keeps a single music player in the static `data`, filled in by the first Awake. SetData must run
 * before Loop, because it fills the track list whose indices Play refers to. Play only records a
 * request. Loop, called repeatedly, fades the current track out, starts the requested one and
 * eases the volume toward a target that the Event methods raise or lower.
 */
using UnityEngine;
using System.Collections;

public class Bgm : MonoBehaviour {
	public AudioSource BgmTown;
	public AudioSource BgmDungeon1;
	public AudioSource BgmDungeon2;
	public AudioSource BgmDungeon3;
	public AudioSource BgmDungeon4;
	public AudioSource BgmDungeon5;
	public AudioSource BgmDungeon6;
	public AudioSource BgmEvent;
	public AudioSource BgmDemon;
	public static Bgm data;

    /// <summary>
    /// Index order set by SetData: 0 town, 1 event, 2 demon, 3–8 dungeon tracks 1–6.
    /// </summary>
    private ArrayList BGMData = new ArrayList();
	private int play_num = -1;
	private float volume_target = 0.7f;
	private float volume_now = 0.7f;
	private int fade_sound;
	/// <summary>
	/// Requested track index; -1 means none yet.
	/// </summary>
	private int play_change = -1;
	private int fade_speed = 30;
	private int event_time = -1;

	// Use this for initialization
	void Awake () {
		if (data == null) {
			data = this;
		}
	}

    public void SetData() {
        BGMData.Add(BgmTown);
		BGMData.Add(BgmEvent);
		BGMData.Add(BgmDemon);
		BGMData.Add(BgmDungeon1);
		BGMData.Add(BgmDungeon2);
		BGMData.Add(BgmDungeon3);
		BGMData.Add(BgmDungeon4);
		BGMData.Add(BgmDungeon5);
		BGMData.Add(BgmDungeon6);
    }

	public void Play (int num)
	{
		play_change = num;
	}

	public void Loop ()
	{
        if (Save.data.sound_on == 1) {
            if (play_change != -1){
            if (play_change != play_num) {
                // Fade-out runs from 100 down in steps of 3, so about 34 calls. The first track
                // starts immediately, because fade_sound begins at 0 and nothing is playing.
                if (fade_sound > 0) {
                    fade_sound-=3;
                    if (play_num >= 0) {
                        AudioSource b = (AudioSource)BGMData[play_num];
                        b.volume = volume_now * (fade_sound / 100f);
                    }
                } else {
                    if (play_num >= 0) {
                        AudioSource a = (AudioSource)BGMData[play_num];
                        a.Stop ();
                    }
                    AudioSource b = (AudioSource)BGMData[play_change];
                    b.Play ();
                    b.volume = volume_now;
                    play_num = play_change;
                    fade_sound = 100;
                }
            } else {
                // Weighted easing toward the target. With fade_speed 2, volume 0.7 and target 0.3,
                // one call gives (1.4 + 0.3) / 3 ≈ 0.567. At speed 30 each call covers only 1/31
                // of the gap.
                volume_now = (volume_now * fade_speed + volume_target) / (1f + fade_speed);
                AudioSource b = (AudioSource)BGMData[play_change];
                b.volume = volume_now;
            }
            }
        }

		// Counts down ticks set by EventShort and restores the normal volume when they run out.
		if (event_time != -1) {
			event_time--;
			if (event_time == 0) {
				event_time = -1;
				EventEnd ();
			}
		}
	}
    public void EventShort (int time) {
        volume_target = 0.3f;
        fade_speed = 2;
        event_time = time;
    }

	public void EventStart () {
		volume_target = 0.3f;
		fade_speed = 2;
	}

	public void EventEnd () {
		volume_target = 0.7f;
		fade_speed = 30;
	}
    public void Stop () {
        // Acts only when sound is turned off. Resetting play_num makes Loop restart the requested
        // track once sound is on again.
        if (Save.data.sound_on == 0) {
            if (play_num >= 0) {
                AudioSource b = (AudioSource)BGMData[play_num];
                b.Stop ();
                play_num = -1;
                fade_sound = 0;
            }
        }
    }
}
