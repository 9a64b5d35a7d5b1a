/*
 * Spawns a copy of jumpBallPrefab close to this object at a fixed interval. The interval is
 * counted in time scaled by game speed, and spawning only happens while the object is at or above
 * the bottom edge of the camera view.
 */
using UnityEngine;

public class JumpBallsGeneratorScript : GameElementBehaviourScript {

	public GameObject jumpBallPrefab;
	public float spawnTime = 2.5f;
	private float accumulatedTime;

	protected override void BehaviourUpdate() {
		if (transform.position.y >= -CameraRatioScript.GetCameraHeight() / 2) {
			// Game speed shortens the real interval. At speed 2 with spawnTime 2.5, a ball appears
			// every 1.25 real seconds.
			this.accumulatedTime += Time.deltaTime * InputControllerScript.maxGameSpeed;
			if (accumulatedTime >= spawnTime) {
				this.accumulatedTime = 0;
				if (this.jumpBallPrefab != null) {
					GameObject newBall = GameObject.Instantiate(this.jumpBallPrefab);
					// The random offset of up to 0.1 on each axis stops balls from being stacked
					// at exactly the same point.
					newBall.transform.position = new Vector3(
						transform.position.x + Random.Range(-0.1f, 0.1f),
						transform.position.y + Random.Range(-0.1f, 0.1f)
					);
					// As a child of the generator, the new ball follows the generator's transform.
					newBall.transform.SetParent(transform);
				}
			}
		}
	}
}
