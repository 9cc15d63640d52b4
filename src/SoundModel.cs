/*
 * Keeps sound and music states as nullable fields loaded from Prefs. Each setter stores the state,
 * applies it through AudioManager and writes it back to Prefs. Getters call init while a field is
 * still null, so a read before Start, such as from SoundButton.Start, still returns a stored
 * value.
 */
using UnityEngine;

public class SoundModel : MonoBehaviour
    {
        public enum SoundState
        {
            Mute,
            On
        }

        private SoundState? soundState;
        private SoundState? musicState;

        // Use this for initialization
        void Start ()
        {
            init();
        }
	
        /// <summary>
        /// Goes through the setters, so loading also applies each state and saves it back.
        /// </summary>
        private void init()
        {
            setSoundState(Prefs.loadSoundState());
            setMusicState(Prefs.loadMusicState());
        }

        private void updateSoundState()
        {
		    if(soundState != null)
			{
		        switch ((SoundState)soundState)
		        {
		            case SoundState.Mute:
		                AudioManager.i.muteSounds();
		                break;
		            // Turning sound on calls nothing here, unlike music, which is unmuted.
		            case SoundState.On:
		                //Do nothing
		                break;
		        }
			}
        }

        private void updateMusicState()
        {
			if(musicState != null)
			{
            	switch ((SoundState)musicState)
            	{
	                case SoundState.Mute:
	                    AudioManager.i.muteMusic();
	                    break;
	                case SoundState.On:
	                    AudioManager.i.unmuteMusic();
	                    break;
	            }
			}
        }

        public void setSoundState(SoundState soundState)
        {
            this.soundState = soundState;
            updateSoundState();
            Prefs.saveSoundState(soundState);
        }

        public void setMusicState(SoundState musicState)
        {
            this.musicState = musicState;
            updateMusicState();
            Prefs.saveMusicState(musicState);
        }

        public SoundState getSoundState()
        {
			if(soundState == null)
			{
				init();
			}
			return (SoundState)soundState;
        }

        public SoundState getMusicState()
        {
			if(musicState == null)
			{
				init();
			}
            return (SoundState)musicState;
        }
    }
