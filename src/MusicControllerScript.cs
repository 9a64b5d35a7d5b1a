/*
 * Plays one clip from a list and ties its volume and filter cutoffs to the game speed every frame.
 * Start takes the source and filters from this object and plays the clip picked by the static
 * index. Update scales by the speed ratio, mutes while the static flag is off, and swaps clips
 * when the index changes.
 */
using UnityEngine;

public class MusicControllerScript : MonoBehaviour
{
    public AudioClip[] audioClips;
    public AudioSource audioSource;

    public AudioLowPassFilter lowPassFilter;
    public AudioHighPassFilter highPassFilter;

    private float minLowPass, maxLowPass;
    private float minHighPass, maxHighPass;
    public static int targetAudioClip;

    public static bool musicOn = true;
    public float volumeMultiplier = 0.5f;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        lowPassFilter = GetComponent<AudioLowPassFilter>();
        highPassFilter = GetComponent<AudioHighPassFilter>();

        minLowPass = 809f;
        maxLowPass = 22000f;

        maxHighPass = 106f;

        // targetAudioClip must be a valid index into audioClips, or this throws.
        audioSource.clip = audioClips[targetAudioClip];
        audioSource.Play();
    }

    private void Update()
    {
        if (audioSource != null)
        {
            if (musicOn)
            {
                // Normalize the speed (0 to 1)
                float speedNormalized = InputControllerScript.GetGameSpeed() / InputControllerScript.maxGameSpeed;
                float p = speedNormalized;
                float q = 1 - speedNormalized;

                // Adjust volume
                audioSource.volume = p * volumeMultiplier;

                // Adjust audio effects based on speed
                if (lowPassFilter != null && highPassFilter != null)
                {
                    // Mathf.Lerp clamps p to 0–1; at half speed this gives 809 + 0.5 × 21191 =
                    // 11404.5 Hz.
                    lowPassFilter.cutoffFrequency = Mathf.Lerp(minLowPass, maxLowPass, p);
                    // minHighPass keeps its default of zero, so the cutoff runs from 106 Hz when
                    // stopped to 0 at full speed.
                    highPassFilter.cutoffFrequency = Mathf.Lerp(minHighPass, maxHighPass, q);
                }
            }
            else
            {
                audioSource.volume = 0; // Mute audio
            }

            // Handle clip switching
            if (audioSource.clip != audioClips[targetAudioClip])
            {
                audioSource.clip = audioClips[targetAudioClip];
                audioSource.Play();
            }
        }
    }
}
