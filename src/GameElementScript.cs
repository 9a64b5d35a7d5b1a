/*
 * Fades an element out when it dies and spreads death through its parents and children that deal
 * damage. Each frame it also copies playerTouched up from child elements, and it gives sprite top
 * and bottom heights.
 */
using UnityEngine;

public class GameElementScript : MonoBehaviour {

    public enum GameElementType {
        BlockType,
        CircleType,
        RotatePlatform,
        GlassBlock,
        FallBlockType,
        DamageBoxType,
        DamageBlockType,
        PortalType,
        CoinType,
        BeeType,
        DamageTriangleType,
        LaserType,
        ButtonType,
        JumpBallType,
        JumpBallsGeneratorType,
        WhiteBlockType,
        CannonBallType,
        CannonBlockType,
        BonusType,
        EnemyType,
        GlassPiece
    }

    public GameElementType elementType;
    public bool activeUpdate;
    /// <summary>
    /// Set only once the fade reaches zero, not when Die is first called.
    /// </summary>
    public bool dead;
    public bool playerTouched;

    public bool damage;
    /// <summary>
    /// Set by Die. While it is set, Update fades the object instead of collecting playerTouched
    /// from children.
    /// </summary>
    public bool dieTask;

    /// <summary>
    /// Colour captured in Start. The fade scales it rather than the renderer's current colour.
    /// </summary>
    private Color objectColor;

    public float disappearMultiplier = 1.0f;
    public float dieMultiplier = 1.0f;
    private float deadOpacity = 1.0f;

    // Use this for initialization
    void Start () {
        if (this.GetComponent<MeshRenderer>() != null) {
            MeshRenderer mesh = this.GetComponent<MeshRenderer>();
            objectColor = mesh.material.color;
        }
        if (this.GetComponent<SpriteRenderer>() != null) {
            SpriteRenderer mesh = this.GetComponent<SpriteRenderer>();
            objectColor = mesh.color;
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (dieTask) {
            // Colour times a float scales all four channels, alpha included. The colour uses the
            // opacity from before this frame's step, so it trails the counter by one frame.
            Color newColor = objectColor * deadOpacity;
            // Example: with both multipliers at 1 and deltaTime 0.01, opacity drops by 0.4, so the
            // fade ends on the third frame.
            deadOpacity -= disappearMultiplier * Time.deltaTime * InputControllerScript.maxGameSpeed * dieMultiplier;
            if (deadOpacity <= 0.0f) {
                deadOpacity = 0.0f;
                dead = true;
            }
            if (this.GetComponent<MeshRenderer>() != null) {
                MeshRenderer mesh = this.GetComponent<MeshRenderer>();
                mesh.sharedMaterial.color = newColor;
            }
            if (this.GetComponent<SpriteRenderer>() != null) {
                SpriteRenderer mesh = this.GetComponent<SpriteRenderer>();
                mesh.color = newColor;
            }
        }
        else {
            for (int i = 0; i < this.transform.childCount; i++) {
                GameObject child = this.transform.GetChild(i).gameObject;
                if (child.GetComponent<GameElementScript>() != null && child.GetComponent<GameElementScript>().playerTouched) {
                    playerTouched = true;
                }
            }
        }
    }

    public void Die () {
        // Enemies never start dying here. Setting dieTask first stops the parent and child calls
        // below from coming back into this object.
        if (elementType != GameElementType.EnemyType && !dieTask) {
            dieTask = true;
            // A parent that deals damage dies together with this element.
            if (this.transform.parent != null && this.transform.parent.GetComponent<GameElementScript>() != null && this.transform.parent.GetComponent<GameElementScript>().damage) {
                this.transform.parent.GetComponent<GameElementScript>().Die();
            }
            for (int i = 0; i < this.transform.childCount; i++) {
                GameObject child = this.transform.GetChild(i).gameObject;
                if (child.GetComponent<GameElementScript>() != null) {
                    if (child.GetComponent<GameElementScript>().damage) {
                        child.GetComponent<GameElementScript>().Die();
                    }
                }
                else {
                    // Child objects without a GameElementScript are destroyed at once instead of
                    // fading.
                    Destroy(child);
                }
            }
            if (this.GetComponent<Collider2D>() != null) {
                // Turning the collider into a trigger stops it blocking the player during the
                // fade.
                this.GetComponent<Collider2D>().isTrigger = true;
            }
            damage = false;
        }
    }

    public float GetObjectTop () {
        float res = 0;
        if (this.GetComponent<SpriteRenderer>() != null) {
            Vector2 center = this.transform.position;
            Bounds bounds = this.GetComponent<SpriteRenderer>().sprite.bounds;
            // Height is the sprite's bound size times the local y scale, halved, added to the
            // centre. Without a SpriteRenderer the method returns 0.
            res = center.y + bounds.size.y * this.transform.localScale.y / 2;
        }
        return res;
    }

    public float GetObjectBottom () {
        float res = 0;
        if (this.GetComponent<SpriteRenderer>() != null) {
            Vector2 center = this.transform.position;
            Bounds bounds = this.GetComponent<SpriteRenderer>().sprite.bounds;
            res = center.y - bounds.size.y * this.transform.localScale.y / 2;
        }
        return res;
    }

    public bool Dead () {
        return dead;
    }
}
