using UnityEngine;

/// <summary>
/// The chosen skin, read for its effects in play. No scene offers skins, so it stays 0.
/// </summary>
public class SkinButtonScript : MonoBehaviour {

    public static int targetSkin = 0;
}
