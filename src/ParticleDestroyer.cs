using UnityEngine;

public class ParticleDestroyer : MonoBehaviour {

	public GameObject toDestroy;

	private float destroyTime;

	private float timer;

	void Start(){
		ParticleSystem ps = GetComponent<ParticleSystem>();
		// Looping or missing particle systems have no natural end, so they fall back to five
		// seconds; otherwise the last particles live out their lifetime after the emission.
		if (ps != null && !ps.loop) {
			destroyTime = ps.duration + ps.startLifetime;
		} else {
			destroyTime = 5;
		}
	}

	void Update(){
		timer += Time.deltaTime;
		if (timer > destroyTime) {
			if (toDestroy == null) {
				Destroy (this.gameObject);
			} else {
				Destroy (toDestroy);
			}
		}
	}

}
