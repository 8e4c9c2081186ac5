/*
 * Plays game audio through two sources: effaudio for button, cancel and gold effects, and music
 * for looping background tracks. Each effect call replaces effaudio's clip, so a new effect cuts
 * off one still playing; the music calls likewise swap the track and set it to loop. Start begins
 * the home music, and other scripts reach these methods through the static instance set in Awake.
 */
using UnityEngine;
using DG.Tweening;

public class soundmgr : MonoBehaviour
{
	#region [Properties]
	public static soundmgr instance  = null;
	public AudioClip homebgm; 
	public AudioClip fightbgm; 
	public AudioClip StartGameBtnAudio; 
	public AudioClip BtnClickAudio; 
	public AudioClip BtnClickAudio2; 
	public AudioClip CancleAudio; 
	public AudioClip GoldAudio; 
	public AudioSource music; 
	public AudioSource effaudio; 
	#endregion

	#region [Event]
	private void Awake()
	{
		instance = this;
	} 
	private void Start()
	{ 
		PlayMusicHome(); 
	}
	#endregion

	#region [Method]
    public void PlaySoundBtnClick()
    {
        effaudio.clip = BtnClickAudio; 
        effaudio.Play();
    }
    public void PlaySoundBtn2Click()
    {
        effaudio.clip = BtnClickAudio2; 
        effaudio.Play();
    }
    public void PlaySoundCancle()
    {
        effaudio.clip = CancleAudio; 
        effaudio.Play();
    }
    public void PlaySoundGold()
    {
        effaudio.clip = GoldAudio; 
        effaudio.Play();
    }
    public void PlaySoundStartGameBtn()
    {
        effaudio.clip = StartGameBtnAudio; 
        effaudio.Play();
    }
    public void PlayMusicHome()
    {
        music.clip = homebgm; 
		music.loop = true; 
        music.Play();
    }
    public void PlayMusicFight()
    {
        music.clip = fightbgm; 
		music.loop = true; 
        music.Play();
    }
	#endregion
}
