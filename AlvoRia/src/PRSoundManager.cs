/*
 * Holds the game's clips and plays them through AudioSource helpers. Start loops the background
 * clip for the current GameController.levelIndex; the other methods set, play, pause, resume or
 * stop the source passed in.
 */
using UnityEngine;

public class PRSoundManager : MonoBehaviour {
	
	public AudioClip[] bg;
	public AudioClip[] hitVoice;
	public AudioClip[] tips;
	
	public AudioClip addLife;
	public AudioClip win;
	public AudioClip fail;
	public AudioClip run;
	public AudioClip jump;
	public AudioClip eatMushroom;
	public AudioClip eatBamboo;
	public AudioClip countdown;
	public AudioClip hitWood;
	public AudioClip hitStone;
	
	//during-run-and-jump sound 
	public AudioClip fallDown;
	
	// Use this for initialization
	void  Start (){
        PlayMusic(audio, bg[GameController.levelIndex],true);

		//非中文版本将最后一句屏蔽声音修改为与第一句的相同
		if(!TAGlobal.isChineseVersion)
		{
			// The first clip then fills two of the slots, so GetRandHitSound picks it twice as
			// often.
			hitVoice[hitVoice.Length-1]= hitVoice[0];
		}
	}

	public AudioClip GetRandHitSound()
	{
		// The integer Random.Range excludes the upper bound, so every index from 0 to Length - 1
		// can be chosen.
		int i = Random.Range(0,hitVoice.Length);
		return hitVoice[i];
	}
	
	public void PlayMusic(AudioSource audioSource,AudioClip clip,bool loop)
    {
        audioSource.clip=clip;
        audioSource.loop = loop;
        audioSource.Play();
    }
	
    public void ResumeAudioSource(AudioSource audioSource)
    {
        // A source whose clip was cleared by StopAudioSource stays silent here.
        if (audioSource.clip == null)
		{
            return;
		}

        audioSource.Play();
    }

    public void PauseAudioSource(AudioSource audioSource)
    {
        if (audioSource.isPlaying)
        {
            audioSource.Pause();
        }
    }
	
    public void StopAudioSource(AudioSource audioSource)
    {
        // Only a playing source is stopped and cleared; a paused one keeps its clip and can be
        // resumed.
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
            audioSource.clip = null;
        }
    }

    public void PlayEffect(AudioSource audioSource, AudioClip clip, bool loop)
    {
        audioSource.clip = clip;
        audioSource.loop = loop;
        audioSource.Play();
    }

    public void PlayEffectOneShot(AudioSource audioSource,AudioClip clip)
    {
        // PlayOneShot leaves the source's clip and loop settings unchanged.
        audioSource.PlayOneShot(clip);
    }
}
