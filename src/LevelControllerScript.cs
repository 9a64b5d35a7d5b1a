/*
 * Builds and runs the scrolling level. Sections are spawned on top of the newest one, become
 * active once the player is above their base, are moved down when TranslateSections is called, and
 * are destroyed once they fall below the view. In mode 0, availableSections are split into groups
 * of splitCount, each group is shuffled, and the groups are spawned one after another in a
 * repeating loop. Any other mode spawns one fixed level section. Static fields keep the groups and
 * the player's reached position between controller instances, and Update re-applies physics
 * settings to the elements every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

static class RandomExtensions {
    /// <summary>
    /// Shuffles in place by walking n down from the end and swapping each slot with a randomly
    /// chosen slot at or before it. Arrays of length 0 or 1 are left unchanged.
    /// </summary>
    public static void Shuffle<T>(this System.Random rng, T[] array) {
        int n = array.Length;
        while (n > 1) {
            // Next(n) picks from 0 to n-1 before n is decremented, so the last remaining slot can
            // swap with itself.
            int k = rng.Next(n--);
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }
}

public class LevelControllerScript : MonoBehaviour {

    public GameObject[] availableSections;
    public GameObject initialSection;
    public GameObject testSection;
    /// <summary>
    /// Indexed by gameMode - 1 whenever gameMode is not 0.
    /// </summary>
    public GameObject[] levelSections;
    public bool isTestSection = false;
    /// <summary>
    /// availableSections split into groups of splitCount, each group shuffled. Being static, it is
    /// only rebuilt by SplitSections while createSections is true.
    /// </summary>
    public static GameObject[][] splitSections;
    public GameObject cameraObject;
    public GameObject player;
    private List<GameObject> activeSections;
    public static GameObject lastSection;
    private Camera cameraComponent;
    /// <summary>
    /// World y of the top of the newest section. A new section is spawned while this is below the
    /// top of the view.
    /// </summary>
    private float objectsTop;
    private float cameraHeight;
    /// <summary>
    /// Set after the single fixed level section has been spawned, so it is not spawned again.
    /// </summary>
    public bool oneLevelGen;
    /// <summary>
    /// Group and slot in splitSections that the next mode 0 spawn will use.
    /// </summary>
    private int sectionIndex1 = 0;
    private int sectionIndex2 = 0;

    /// <summary>
    /// Group and slot of the section the player has reached, moved forward in MakeSectionActive.
    /// Start copies these into the spawn indices.
    /// </summary>
    public static int actualIndex1;
    public static int actualIndex2;

    public int splitCount = 5;
    public static bool createSections = true;
    /// <summary>
    /// Number of sections the player has entered, not counting the first. Achievements are unlocked
    /// at fixed values of this count.
    /// </summary>
    public static int activeSectionsCounter = 0;
    /// <summary>
    /// Counts section activations. The first adds nothing, the second only raises
    /// activeSectionsCounter, and later ones also move actualIndex forward.
    /// </summary>
    private int ignoreFirstActive = 0;

    private void SplitSections() {
        if (LevelControllerScript.createSections) {
            // The number of groups is the ceiling of Length / splitCount. For example, 12 sections
            // with splitCount 5 give 12 / 5 + 1 = 3 groups, the last holding 12 % 5 = 2. With 10
            // sections the result drops to 2 full groups.
            int splitSize = this.availableSections.Length / this.splitCount + 1;
            if (this.availableSections.Length % this.splitCount == 0)
                splitSize--;
            LevelControllerScript.splitSections = new GameObject[splitSize][];
            for (int k = 0; k < splitSize; k++) {
                if (k == splitSize - 1 && this.availableSections.Length % this.splitCount != 0)
                    LevelControllerScript.splitSections[k] = new GameObject[this.availableSections.Length % this.splitCount];
                else
                    LevelControllerScript.splitSections[k] = new GameObject[this.splitCount];
            }
            int i = 0;
            int j = 0;
            // Fills the groups in order and moves to the next group after every splitCount
            // entries.
            for (int n = 0; n < this.availableSections.Length; n++) {
                LevelControllerScript.splitSections[i][j] = this.availableSections[n];
                j++;
                if (j >= this.splitCount) {
                    j = 0;
                    i++;
                }
            }
            // Only the order inside each group is randomised. The groups keep their order.
            System.Random rng = new System.Random();
            for (int k = 0; k < splitSize; k++)
                rng.Shuffle(LevelControllerScript.splitSections[k]);
        }
    }

	// Use this for initialization
	void Start () {
        cameraHeight = CameraRatioScript.GetCameraHeight();
        cameraComponent = this.cameraObject.GetComponent<Camera>();
        // The first section is placed at the bottom edge of the view, which is half the camera
        // height below 0.
        objectsTop = -(cameraHeight / 2);
        activeSections = new List<GameObject>();
        InstantiateSection(initialSection);
        // Spawning resumes from the position the player reached, which the static actualIndex
        // fields hold between controller instances.
        this.sectionIndex1 = actualIndex1;
        this.sectionIndex2 = actualIndex2;
        SplitSections();

    }

    void InstantiateSection(GameObject section) {
        // Each new section becomes lastSection, and its top sets the height for the next spawn.
        lastSection = GameObject.Instantiate(section);
        lastSection.transform.Translate(new Vector3(0, objectsTop, 0));
        activeSections.Add(lastSection);
    }

    void CreateNewSection() {
        if (this.isTestSection) {
            InstantiateSection(this.testSection);
        }
        else {
            if (GameControllerScript.gameMode == 0) {
                // Steps through the slots and then the groups, wrapping back to the first group
                // after the last, so mode 0 never runs out. With groups of 5, 5 and 2, the order
                // is [0][0..4], [1][0..4], [2][0..1], then [0][0] again.
                InstantiateSection(LevelControllerScript.splitSections[sectionIndex1][sectionIndex2]);
                sectionIndex2++;
                if (sectionIndex2 >= LevelControllerScript.splitSections[sectionIndex1].Length) {
                    this.sectionIndex2 = 0;
                    this.sectionIndex1++;
                }
                if (sectionIndex1 >= LevelControllerScript.splitSections.Length) {
                    this.sectionIndex2 = 0;
                    this.sectionIndex1 = 0;
                }
            } else {
                if (!this.oneLevelGen) {
                    InstantiateSection(levelSections[GameControllerScript.gameMode - 1]);
                    this.oneLevelGen = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns the highest top edge among the section's direct sprite children, where each top is
    /// position y plus half the scaled sprite height. For example, y 3 with sprite height 2 and
    /// scale 1.5 gives 3 + 2 * 1.5 / 2 = 4.5. The result starts at -cameraHeight, a sprite on the
    /// first child always replaces that start, and a section with no sprites returns -cameraHeight.
    /// </summary>
    float GetTopHeightSection(GameObject section) {
        float topHeight = -cameraHeight;
        for(int i = 0; i < section.transform.childCount; i++) {
            GameObject child = section.transform.GetChild(i).gameObject;
            if(child.GetComponent<SpriteRenderer>()!= null) {
                Sprite sprite = child.GetComponent<SpriteRenderer>().sprite;
                Bounds bounds = sprite.bounds;
                Vector2 pos = child.transform.position;
                if (
                    ((pos.y + bounds.size.y * child.transform.localScale.y / 2) >= topHeight) ||
                    (i == 0)
                ) {
                    topHeight = pos.y + bounds.size.y * child.transform.localScale.y / 2;
                }
            }
        }
        return topHeight;
    }

    /// <summary>
    /// A section's bottom is taken to be its own transform's y.
    /// </summary>
    float GetBottomHeightSection(GameObject section) {
        float bottomHeight = cameraHeight;
        bottomHeight = section.transform.position.y;
        return bottomHeight;
    }

    /// <summary>
    /// Recursively marks every GameElementScript child, at any depth, with activeUpdate. The
    /// section-level block runs once per section, the first time a child element is found, because
    /// it sets the section's activeUpdate before doing anything else. That block resets bonuses,
    /// moves the counter and the resume position forward, and checks the achievement thresholds.
    /// </summary>
    void MakeSectionActive(GameObject section) {
        for (int i = 0; i < section.transform.childCount; i++) {
            GameObject child = section.transform.GetChild(i).gameObject;
            if (child.GetComponent<GameElementScript>() != null) {
                if (section.GetComponent<SectionScript>() != null && !section.GetComponent<SectionScript>().activeUpdate) {
                    section.GetComponent<SectionScript>().activeUpdate = true;
                    GameControllerScript.ResetBonuses();
                    if (ignoreFirstActive >= 1)
                        LevelControllerScript.activeSectionsCounter++;
                    if (ignoreFirstActive >= 2) {
                        LevelControllerScript.actualIndex2++;
                        // The resume position wraps the same way as the spawn indices in
                        // CreateNewSection.
                        if (LevelControllerScript.actualIndex2 >= LevelControllerScript.splitSections[LevelControllerScript.actualIndex1].Length) {
                            LevelControllerScript.actualIndex2 = 0;
                            LevelControllerScript.actualIndex1++;
                        }
                        if (LevelControllerScript.actualIndex1 >= LevelControllerScript.splitSections.Length) {
                            LevelControllerScript.actualIndex1 = 0;
                            LevelControllerScript.actualIndex2 = 0;
                        }
                    }
                    ignoreFirstActive++;
                    //show achievements
                    Debug.Log(LevelControllerScript.activeSectionsCounter);
                    // Each threshold is an exact match, so every achievement call is made only on
                    // the activation that reaches that count.
                    if(LevelControllerScript.activeSectionsCounter == 11) {
                        PlayGamesScript.UnlockAchievement("ACHIEVEMENT_EASY_ID");
                    }
                    if(LevelControllerScript.activeSectionsCounter == 21) {
                        PlayGamesScript.UnlockAchievement("ACHIEVEMENT_MEDIUM_ID");
                    }
                    if (LevelControllerScript.activeSectionsCounter == 31) {
                        PlayGamesScript.UnlockAchievement("ACHIEVEMENT_HARD_ID");
                    }
                    if (LevelControllerScript.activeSectionsCounter == 36) {
                        PlayGamesScript.UnlockAchievement("ACHIEVEMENT_MADLAD_ID");
                    }
                }
                if (!child.GetComponent<GameElementScript>().activeUpdate) {
                    child.GetComponent<GameElementScript>().activeUpdate = true;
                    // Recursion reaches nested elements, and the activeUpdate check stops an
                    // element from being handled twice.
                    MakeSectionActive(child);
                }
            }
        }
    }

    void UpdateHeight() {
        objectsTop = GetTopHeightSection(lastSection);
    }

    void UpdateCurrentSection() {
        foreach(GameObject section in this.activeSections) {
            // Any section whose base is below the player is activated.
            if (GetBottomHeightSection(section) < this.player.transform.position.y) {
                MakeSectionActive(section);
            }
            //no break due to activeUpdate boolean control
        }
    }

    public List<GameObject> GetActiveSections() {
        return this.activeSections;
    }

    /// <summary>
    /// Destroys only the direct element children that report Dead(). Deeper descendants are not
    /// checked.
    /// </summary>
    void RemoveDeadSection(GameObject section) {
        for(int i = 0; i < section.transform.childCount; i++) {
            GameObject child = section.transform.GetChild(i).gameObject;
            if(child.GetComponent<GameElementScript>() != null) {
                if (child.GetComponent<GameElementScript>().Dead())
                    Destroy(child);
            }
        }
    }

    void RemoveDead() {
        foreach(GameObject section in this.activeSections) {
            RemoveDeadSection(section);
        }

    }

    /// <summary>
    /// Sections to remove are collected first and destroyed after the loop, because removing items
    /// from activeSections while a foreach walks it would throw.
    /// </summary>
    void RemoveSections() {
        List<GameObject> toRemove = new List<GameObject>();
        foreach(GameObject section in this.activeSections) {
            float sectionTopHeight = GetTopHeightSection(section);
            // A section is dropped once its highest sprite top is below the bottom of the view.
            if(sectionTopHeight < (-cameraHeight / 2)) {
                toRemove.Add(section);
            }
        }
        foreach(GameObject sectionToRemove in toRemove) {
            Destroy(sectionToRemove);
            activeSections.Remove(sectionToRemove);
        }
        toRemove.Clear();
    }

    void RemoveNotScreenChildren(GameObject section) {
        for(int i = 0; i < section.transform.childCount; i++)
        {
            GameObject child = section.transform.GetChild(i).gameObject;
            if (child.GetComponent<GameElementScript>() != null) {
                RemoveNotScreenChildren(child);
                // Runs depth-first. Adding targetPlayerHeight means an element's top must be that
                // far below the view's bottom edge before the element is destroyed.
                if (child.GetComponent<GameElementScript>().GetObjectTop() + this.player.GetComponent<PlayerScript>().targetPlayerHeight <= -CameraRatioScript.GetCameraHeight()/2) {
                    Destroy(child);
                }
            }
        }
    }

    void RemoveNotVisibleObjects() {
        foreach(GameObject section in this.activeSections) {
            RemoveNotScreenChildren(section);
        }
    }

    void UpdateSections() {
        // Without any sections, the clean-up steps are skipped and objectsTop keeps its previous
        // value.
        bool hasSections = (this.activeSections.Count != 0);
        if (hasSections) {
            RemoveDead();
            RemoveSections();
            RemoveNotVisibleObjects();
            UpdateHeight();
            UpdateCurrentSection();
        }
        // CreateNewSection spawns at most one section per frame, so a tall gap is filled over
        // several frames.
        if (objectsTop < cameraHeight / 2) {
            CreateNewSection();
        }
        // CustomUpdate runs after spawning, so a section created this frame is included.
        foreach(GameObject section in this.activeSections) {
            if(section.GetComponent<SectionScript>() != null) {
                section.GetComponent<SectionScript>().CustomUpdate();
            }
        }
    }

    void UpdateNewGlassPieces() {

    }

    public static Transform GetLastSectionTransform() {
        return LevelControllerScript.lastSection.transform;
    }

    public static float downBlocksVelMultip = 10f;
    public static float downBlocksGravityMultip = 9.87f;
    public static float boxesGravityMultip = 0.05f;

    /// <summary>
    /// Passes the downward move to every section. The trail gets the same move already scaled by
    /// game speed and frame time, with a negative sign for downward.
    /// </summary>
    public void TranslateSections(float velocity) {
        foreach (GameObject section in this.activeSections) {
            if (section.GetComponent<SectionScript>() != null) {
                section.GetComponent<SectionScript>().TranslateDown(velocity);
            }
        }
        TrailRendererWith2DCollider.toTranslate = true;
        TrailRendererWith2DCollider.translationVelocity = -InputControllerScript.maxGameSpeed * Time.deltaTime * velocity;
    }

    /// <summary>
    /// Resets mass and drag each time it is called. Angular drag is scaled by game speed.
    /// </summary>
    void AffectStraightDownGravity(Rigidbody2D rigidBody, float multip, bool freezeX) {
        rigidBody.mass = 1f;
        rigidBody.drag = 0f * InputControllerScript.maxGameSpeed;
        rigidBody.angularDrag = 0.05f * InputControllerScript.maxGameSpeed;

        // Running time k times faster scales acceleration by k squared, so gravity follows the
        // square of the game speed: speed 2 gives gravityScale 4, times multip.
        rigidBody.gravityScale = multip * InputControllerScript.maxGameSpeed * InputControllerScript.maxGameSpeed;
    }

    void AffectAngularVelocity(Rigidbody2D rigidbody) {
    }

    /// <summary>
    /// Re-applies physics each frame to every element, chosen by type. Dynamic falling blocks get
    /// full gravity and an edge radius of 0.9, damage boxes and cannon balls get
    /// boxesGravityMultip, and jump balls get full gravity. Glass pieces are told to die once.
    /// Because this runs every frame, a change in maxGameSpeed takes effect right away.
    /// </summary>
    void UpdateSectionProps(GameObject section) {
        for (int i = 0; i < section.transform.childCount; i++) {
            GameObject child = section.transform.GetChild(i).gameObject;
            if (child.GetComponent<GameElementScript>() != null) {
                if (child.GetComponent<GameElementScript>().elementType == GameElementScript.GameElementType.FallBlockType) {
                    if (child.GetComponent<Rigidbody2D>() != null) {
                        Rigidbody2D rigidBody = child.GetComponent<Rigidbody2D>();
                        if (rigidBody.bodyType == RigidbodyType2D.Dynamic) {
                            this.AffectStraightDownGravity(rigidBody, 1f, true);
                            this.AffectAngularVelocity(rigidBody);
                        } 
                        BoxCollider2D bCollider = child.GetComponent<BoxCollider2D>();
                        if(bCollider != null) {
                            bCollider.edgeRadius = 0.9f;
                        }
                    }
                }
                if (child.GetComponent<GameElementScript>().elementType == GameElementScript.GameElementType.DamageBoxType) {
                    Rigidbody2D rigidBody = child.GetComponent<Rigidbody2D>();
                    this.AffectStraightDownGravity(rigidBody, LevelControllerScript.boxesGravityMultip, true);
                    this.AffectAngularVelocity(rigidBody);
                }
                if (child.GetComponent<GameElementScript>().elementType == GameElementScript.GameElementType.CannonBallType) {
                    Rigidbody2D rigidBody = child.GetComponent<Rigidbody2D>();
                    this.AffectStraightDownGravity(rigidBody, LevelControllerScript.boxesGravityMultip, true);
                    this.AffectAngularVelocity(rigidBody);
                }
                if (child.GetComponent<GameElementScript>().elementType == GameElementScript.GameElementType.JumpBallType) {
                    Rigidbody2D rigidBody = child.GetComponent<Rigidbody2D>();
                    this.AffectStraightDownGravity(rigidBody, 1f, false);
                    this.AffectAngularVelocity(rigidBody);
                }
                if (child.GetComponent<GameElementScript>().elementType == GameElementScript.GameElementType.GlassPiece) {
                    if (child.GetComponent<GameElementScript>().dieTask == false) {
                        child.GetComponent<GameElementScript>().Die();
                    }
                }
            }

            // Recurses into every child, not only elements, so elements under plain container
            // objects are reached too.
            this.UpdateSectionProps(child);
        }
    }

    void UpdateCustomProps() {
        foreach (GameObject section in this.activeSections) {
            UpdateSectionProps(section);
        }
    }

    void Update () {
        // cameraHeight is refreshed first because the spawn and removal limits in UpdateSections
        // depend on it.
        cameraHeight = CameraRatioScript.GetCameraHeight();
        UpdateSections();
        UpdateCustomProps();
        UpdateNewGlassPieces();
    }
}
