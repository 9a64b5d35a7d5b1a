/*
 * Moves a laser through a loop of idle, fading in, active and fading out, timed with time scaled
 * by game speed. Only the active state turns on the element's damage flag, and the sprite's alpha
 * follows the current phase. Disappear lets other scripts, such as a laser button, end the active
 * phase early. Nothing advances once the element's dieTask is set.
 */
using UnityEngine;

public class LaserScript : GameElementBehaviourScript {

    /// <summary>
    /// The normal cycle is IdleState, Appearing, Active, Disappearing and back to IdleState.
    /// </summary>
    public enum LaserStates { IdleState, Appearing, Active, Disappearing}

    public LaserStates state;
    public float idleTime = 5f;
    public float activeTime = 5f;
    public float appearMultiplier = 2f;
    public bool infiniteActive;
    /// <summary>
    /// Time spent in the current timed phase. It is public so a button can show idle progress, and
    /// it is reset whenever the timed phases change.
    /// </summary>
    public float accumulatedTime;
    private float opacity;

    /// <summary>
    /// Can be called in any state. Calling it while idle starts a fade-out that ends at once,
    /// because the opacity is already 0.
    /// </summary>
    public void Disappear() {
        accumulatedTime = 0f;
        state = LaserStates.Disappearing;
    }

    public bool Active() {
        return state == LaserStates.Active;
    }

    public bool Idle() {
        return state == LaserStates.IdleState;
    }

	protected override void BehaviourUpdate () {
        GameElementScript geScript = GetComponent<GameElementScript>();
        if (geScript != null && !geScript.dieTask) {
            this.accumulatedTime += Time.deltaTime * InputControllerScript.maxGameSpeed;
            switch (this.state) {
                case LaserStates.IdleState:
                    this.opacity = 0;
                    geScript.damage = false;
                    if (accumulatedTime >= idleTime) {
                        accumulatedTime = 0;
                        this.state = LaserStates.Appearing;
                    }
                    break;
                case LaserStates.Appearing:
                    // Held at zero for the whole fade-in, so the Active timer starts counting from
                    // zero.
                    this.accumulatedTime = 0;
                    geScript.damage = false;
                    // With appearMultiplier 2 at game speed 1, the fade from 0 to 1 takes half a
                    // second.
                    this.opacity += Time.deltaTime * appearMultiplier * InputControllerScript.maxGameSpeed;
                    if(this.opacity >= 1.0f) {
                        this.opacity = 1.0f;
                        this.state = LaserStates.Active;
                    }
                    break;
                case LaserStates.Active:
                    this.opacity = 1.0f;
                    geScript.damage = true;
                    // An infinite laser stays active until Disappear is called from outside.
                    if (!infiniteActive) {
                        if(accumulatedTime >= activeTime) {
                            Disappear();
                        }
                    }
                    break;
                case LaserStates.Disappearing:
                    // Held at zero for the whole fade-out, so the next idle period starts counting
                    // from zero.
                    this.accumulatedTime = 0;
                    geScript.damage = false;
                    this.opacity -= Time.deltaTime * appearMultiplier * InputControllerScript.maxGameSpeed;
                    if (this.opacity <= 0f) {
                        this.opacity = 0f;
                        this.state = LaserStates.IdleState;
                    }
                    break;
                default: break;
            }
            // The alpha is written every frame while the laser runs, so the sprite always matches
            // the current phase.
            if(GetComponent<SpriteRenderer>() != null) {
                SpriteRenderer spriteR = GetComponent<SpriteRenderer>();
                spriteR.color = new Color(spriteR.color.r, spriteR.color.g, spriteR.color.b, this.opacity);
            }
        }
	}
}
