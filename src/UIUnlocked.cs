/*
 * Unlock notice dialog. It plays the unlock sound on enable and keeps one close listener, and
 * Display fills the note and item texts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIUnlocked : Dialog<UIUnlocked> {
	[SerializeField]
	private Text txtNote;
	[SerializeField]
	private Text txtItem;
	[SerializeField]
	private Button btnClose;

	public static void Show() {
		Open();
	}

	private void PlaySound() {
		var sound = Singleton<SoundManager>.Instance;
		if(sound != null) {
			sound.Play(AUDIO_KIND.SOUND, sound.sfxUnlock, false);
		}
	}

	private void OnEnable() {
		if(btnClose != null) {
			btnClose.onClick.RemoveListener(OnClose);
			btnClose.onClick.AddListener(OnClose);
		}

		PlaySound();
	}

	public void Display(string note, string item, Color color) {
		// A null note falls back to a default title. A null item or a missing txtItem leaves the
		// item text and color unchanged.
		if(note == null) {
			note = "New Unlocked";
		}

		if(txtNote != null) {
			txtNote.text = note.ToUpper();
		}

		if(txtItem == null || item == null) {
			return;
		}

		txtItem.text = item.ToUpper();
		txtItem.color = color;
	}
	
	public void OnClose() {
		Close();
	}
}
