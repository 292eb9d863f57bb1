/*
 * Plays FMOD one-shot events through one lazily created instance. Callers pick an event path from
 * SoundEvents with a selector, and the flag set by Mute holds back both the effects and the result
 * music.
 */
using System;
using FMODUnity;

/// <summary>
/// Plays the game's FMOD sound events.
/// </summary>
public class AudioController {
	private static AudioController _instance;
	public static AudioController instance {
		get {
			return _instance ?? (_instance = new AudioController());
		}
	}

	/// <summary>
	/// The sound events the game selects, as FMOD event paths.
	/// </summary>
	public class SoundEvents {
		public string onRotate = "event:/SFX/Rotate";
		public string lineClear1 = "event:/SFX/LineClear1";
		public string lineClear2 = "event:/SFX/LineClear2";
		public string lineClear3 = "event:/SFX/LineClear3";
		public string tetris = "event:/SFX/Tetris";
		public string onLoseGame = "event:/SFX/LoseGame";
		public string lockPosition = "event:/SFX/Lock";
		public string saveBlock = "event:/SFX/Hold";
		public string onCoinAwarded = "event:/SFX/CoinAwarded";
	}

	const string resultBGM = "event:/Music/Result";

	private SoundEvents events = new SoundEvents();
	private bool muted;

	/// <summary>
	/// The selector receives the shared SoundEvents, so PlaySound(e =&gt; e.tetris) plays
	/// "event:/SFX/Tetris"; while muted, the selector is never called.
	/// </summary>
	public void PlaySound (Func<SoundEvents, string> selector) {
		if (!muted) {
			RuntimeManager.PlayOneShot(selector(events));
		}
	}

	public void PlayResultBGM () {
		if (!muted) {
			RuntimeManager.PlayOneShot(resultBGM);
		}
	}

	public void Mute (bool mute) {
		muted = mute;
	}
}
