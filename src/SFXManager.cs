/*
 * Plays UI and bomb sound effects through one AudioSource as a singleton. The button, hack and
 * bomb sounds are skipped while the source is already playing, so they never overlap.
 */
using UnityEngine;

public class SFXManager : ZALVITIASingletonBase<SFXManager> {
  public AudioClip buttonSound;
  AudioSource m_audio;

  public AudioClip[] bombSounds;
  public AudioClip bombDefusedSound;
  public AudioClip hackSound;
  public override string ResourceName {
    get {
      return "SFXManager";
    }
  }
  void Start () {
    m_audio = transform.GetComponent<AudioSource>();
  }
  
  public void PlayButtonSound(){
      if(m_audio.isPlaying == false){
        m_audio.PlayOneShot(buttonSound);
      }
  }

  public void PlayHackButtonSound(){
    if(m_audio.isPlaying == false){
      m_audio.PlayOneShot(hackSound);
    }
  }

  public void PlayBombSound(){
    if(m_audio.isPlaying == false){
      // Random.Range with ints excludes the upper bound, so every clip index is valid.
      m_audio.PlayOneShot(bombSounds[Random.Range(0,bombSounds.Length)]);
    }
   
  }

  public void PlayBombDefusedSound(){
    if(bombDefusedSound != null && m_audio != null)
      m_audio.PlayOneShot(bombDefusedSound);
  }
}
