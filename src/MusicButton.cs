/*
 * Toggles music between Mute and On in SoundModel and shows the matching sprite, both at start and
 * after each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicButton : MonoBehaviour 
{
	public SoundModel soundModel;
	public Sprite musicMuteSprite;
	public Sprite musicOnSprite;
	public Image image;

	void Start()
	{
		setStateIcon (soundModel.getMusicState());
	}

	void setStateIcon(SoundModel.SoundState musicState)
	{
		switch (musicState)
		{
			case SoundModel.SoundState.Mute:
			// Any state other than On shows the mute sprite, and a click on it switches the music
			// to On.
			default:
				image.sprite = musicMuteSprite;
			break;
			case SoundModel.SoundState.On:
				image.sprite = musicOnSprite;
			break;
		}
	}

	public void onClick()
	{
		GameMenuController.playClickSound ();
		var musicState = soundModel.getMusicState();		
		SoundModel.SoundState state;		
		switch (musicState)
		{
			case SoundModel.SoundState.Mute:
				state = SoundModel.SoundState.On;
			break;	
			case SoundModel.SoundState.On:
				state = SoundModel.SoundState.Mute;			
				break;
			default:
				state = SoundModel.SoundState.On;			
			break;
		}
		soundModel.setMusicState(state);
		setStateIcon(state);
	}
}
