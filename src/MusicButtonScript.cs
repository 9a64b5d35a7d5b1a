/*
 * A music toggle. Start loads the saved setting from music.txt if there is one, Update shows the
 * on or off sprite, and OnPressed flips the shared music flag and saves 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicButtonScript : MonoBehaviour {

    public Sprite offSprite;
    public Sprite onSprite;
    private string filename = "music.txt";

    void Start() {
        int readMusic = GameControllerScript.ReadFileNumber(filename);
        // A value of -1 is treated as nothing saved, which leaves musicOn unchanged. Any other
        // non-zero value means on.
        if(readMusic != (-1))
        {
            MusicControllerScript.musicOn = ((readMusic == 0) ? false : true);
        }
    }

    void Update()
    {
        Image image = GetComponent<Image>();
        if(image != null)
        {
            if (MusicControllerScript.musicOn)
                image.sprite = onSprite;
            else
                image.sprite = offSprite;
        }
    }

    public void OnPressed()
    {
        MusicControllerScript.musicOn = !MusicControllerScript.musicOn;
        GameControllerScript.WriteFileNumber(filename, ((MusicControllerScript.musicOn) ? 1 : 0));
    }
}
