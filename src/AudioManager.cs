/*
 * Plays music and sound effects through pools of AudioSource components added to the manager's own
 * GameObject, reusing an idle source before adding a new one. The music, sound and master flags
 * live in PlayerPrefs as 1 or 0 and read as on when the key is missing. Clips are picked by index
 * into AudioCp through the static Instance, so Awake must run before any play, stop or clip query.
 * The pools are static and outlive a scene, so Awake prunes destroyed entries and reapplies the
 * saved master volume.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; every static method reaches AudioCp and adds sources through it.
	/// </summary>
	public static AudioManager Instance;

	public AudioClip[] AudioCp;

	/// <summary>
	/// A source returns to its pool as soon as isPlaying is false, so each pool grows to the
	/// largest number of clips that ever played at once. Music has its own pool so that MusicSwitch
	/// can change volume on music sources alone.
	/// </summary>
	private static List<AudioSource> List_SoundAS = new List<AudioSource>();
	private static List<AudioSource> List_MusicAS = new List<AudioSource>();

	public static bool MusicSwitch {
		get {
			return PlayerPrefs.GetInt("MusicSwitch", 1) == 1 ? true : false;
		}
		set {
			if (value == true) {
				PlayerPrefs.SetInt("MusicSwitch", 1);
			} else {
				PlayerPrefs.SetInt("MusicSwitch", 0);
			}
			foreach (AudioSource AS in List_MusicAS)
			{
				// Volume becomes the stored flag, 1 or 0, so music that is already playing mutes
				// or unmutes at once; sound sources only see a new SoundSwitch value the next time
				// they are played.
				AS.volume = PlayerPrefs.GetInt("MusicSwitch");
			}
		}
	}
	public static bool SoundSwitch {
		get {
			return PlayerPrefs.GetInt("SoundSwitch", 1) == 1 ? true : false;
		}
		set {
			if (value == true) {
				PlayerPrefs.SetInt("SoundSwitch", 1);
			} else {
				PlayerPrefs.SetInt("SoundSwitch", 0);
			}
		}
	}
	public static bool Switch {
		get {
			return PlayerPrefs.GetInt("AudioSwitch", 1) == 1 ? true : false;
		}
		set {
			if (value == true) {
				AudioListener.volume = 1;
			} else {
				AudioListener.volume = 0;
			}
			// Stores the listener volume cast to int, so 1 for on and 0 for off, which matches the
			// getter's test for 1.
			PlayerPrefs.SetInt("AudioSwitch", (int)AudioListener.volume);
		}
	}

	public static bool IsPlaying {
		get {
			// Only sound sources are checked; music playing alone gives false.
			foreach (AudioSource AS in List_SoundAS)
			{
				if (AS.isPlaying) {
					return true;
				}
			}
			return false;
		}
	}

	public static bool IsPlayingClip(int id) {
		foreach (AudioSource AS in List_SoundAS)
		{
			// Compares clip references with AudioCp[id]; an id outside the array throws.
			if (AS.isPlaying && AS.clip == Instance.AudioCp[id]) {
				return true;
			}
		}
		return false;
	}

	void Awake() {
		Instance = this;
		// Sources destroyed with an earlier scene's manager are dropped from the static pools.
		List_SoundAS.RemoveAll(AS => AS == null);
		List_MusicAS.RemoveAll(AS => AS == null);

		// Applies the muting saved by the Switch setter to the new scene's listener.
		if (AudioManager.Switch) {
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = 0;
		}
	}

	public static void PlayMusic(int id) {
		foreach (AudioSource AS in List_MusicAS) {
			// The first idle source is reused and its old clip replaced; music always loops.
			if (!AS.isPlaying) {
				AS.clip = Instance.AudioCp[id];
				AS.volume = MusicVolume(id);
				AS.loop = true;
				AS.Play();
				return;
			}
		}
		// No idle source: a new one is added to the manager's GameObject with playOnAwake cleared,
		// then set up the same way as a reused one.
		List_MusicAS.Add(Instance.gameObject.AddComponent<AudioSource>());
		List_MusicAS[List_MusicAS.Count - 1].playOnAwake = false;
		List_MusicAS[List_MusicAS.Count - 1].clip = Instance.AudioCp[id];
		List_MusicAS[List_MusicAS.Count - 1].volume = MusicVolume(id);
		List_MusicAS[List_MusicAS.Count - 1].loop = true;
		List_MusicAS[List_MusicAS.Count - 1].Play();
	}

	/// <summary>
	/// A looping sound stays busy until Stop(id) ends it, so it never goes back to the pool on its
	/// own.
	/// </summary>
	public static void PlaySound(int id, bool loop = false) {
		foreach (AudioSource AS in List_SoundAS)
		{
			if (!AS.isPlaying)
			{
				AS.clip = Instance.AudioCp[id];
				AS.volume = SoundVolume(id);
				AS.loop = loop;
				AS.Play();
				return;
			}
		}
		List_SoundAS.Add(Instance.gameObject.AddComponent<AudioSource>());
		List_SoundAS[List_SoundAS.Count - 1].playOnAwake = false;
		List_SoundAS[List_SoundAS.Count - 1].clip = Instance.AudioCp[id];
		List_SoundAS[List_SoundAS.Count - 1].volume = SoundVolume(id);
		List_SoundAS[List_SoundAS.Count - 1].loop = loop;
		List_SoundAS[List_SoundAS.Count - 1].Play();
	}

	public static void PlaySound(AudioClip _ac, float _volume = 1f, bool _loop = false) {
		foreach (AudioSource AS in List_SoundAS)
		{
			if (!AS.isPlaying)
			{
				AS.clip = _ac;
				// Volume comes from the caller, not SoundVolume; with sound off the clip still
				// plays at 0 and holds its source until it ends.
				AS.volume = SoundSwitch ? _volume : 0f;
				AS.loop = _loop;
				AS.Play();
				return;
			}
		}
		List_SoundAS.Add(Instance.gameObject.AddComponent<AudioSource>());
		List_SoundAS[List_SoundAS.Count - 1].playOnAwake = false;
		List_SoundAS[List_SoundAS.Count - 1].clip = _ac;
		List_SoundAS[List_SoundAS.Count - 1].volume = SoundSwitch ? _volume : 0f;
		List_SoundAS[List_SoundAS.Count - 1].loop = _loop;
		List_SoundAS[List_SoundAS.Count - 1].Play();
	}

	public static void Stop(int id) {
		foreach (AudioSource AS in List_SoundAS)
		{
			// Stops every sound source playing that clip, so overlapping copies all end; music
			// sources are not touched.
			if (AS.isPlaying && AS.clip == Instance.AudioCp[id]) {
				AS.Stop();
			}
		}
	}

	static float MusicVolume(int id) {
		if (MusicSwitch == false)
			return 0;
		// Only the default case exists, so every id plays at 1 while music is on.
		switch (id)
		{
			default: return 1;
		}
	}
	static float SoundVolume(int id) {
		if (SoundSwitch == false)
			return 0;
		switch(id){
		// Clip 3 gets a new random volume from 0.5 to 1 on each play, for example 0.73 on one NPC
		// capture and 0.91 on the next.
		case 3:return Random.Range(0.5f, 1);
		default:return 1;
		}
	}
}
