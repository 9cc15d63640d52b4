/*
 * Toggles the sound-effects state between Mute and On through SoundModel and swaps the button
 * sprite to match; Start shows the stored state when the button loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour
{
    public SoundModel soundModel;

    public Sprite soundMuteSprite;
    public Sprite soundOnSprite;
    public Image image;

	// Use this for initialization
	void Start ()
	{
        setStateIcon(soundModel.getSoundState());
	}
	
    private void setStateIcon(SoundModel.SoundState soundState)
    {
        // Only the two enum values exist, so the sprite always changes.
        switch (soundState)
        {
            case SoundModel.SoundState.Mute:
                image.sprite = soundMuteSprite;
                break;
            case SoundModel.SoundState.On:
                image.sprite = soundOnSprite;
                break;
        }
    }

    public void onClick()
    {
		GameMenuController.playClickSound();

        SoundModel.SoundState currentSoundState = soundModel.getSoundState();
        SoundModel.SoundState newSoundState;
        // The default case resolves any other value to On.
        switch (currentSoundState)
        {
            case SoundModel.SoundState.Mute:
                newSoundState = SoundModel.SoundState.On;
                break;
            case SoundModel.SoundState.On:
                newSoundState = SoundModel.SoundState.Mute;
                break;
            default:
                newSoundState = SoundModel.SoundState.On;
                break;
        }

        // Setting the state also applies it to audio and persists it in Prefs.
        soundModel.setSoundState(newSoundState);
        setStateIcon(newSoundState);
    }
}
