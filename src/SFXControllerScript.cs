using UnityEngine;

/// <summary>
/// The scene's sound effects, each played once through the object's AudioSource.
/// </summary>
public class SFXControllerScript : MonoBehaviour {

    public AudioClip bonusClip;
    public AudioClip shotClip;
    public AudioClip teleportClip;

    private AudioSource audioSource;

    private static SFXControllerScript instance;

    void Start () {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public static SFXControllerScript GetInstance () {
        return instance;
    }

    public void PlayBonus () {
        Play(bonusClip);
    }

    public void PlayShot () {
        Play(shotClip);
    }

    public void PlayTeleport () {
        Play(teleportClip);
    }

    void Play (AudioClip clip) {
        if (audioSource != null && clip != null) {
            audioSource.PlayOneShot(clip);
        }
    }
}
