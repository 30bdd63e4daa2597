/*
 * Drives a ridden vehicle's feedback: the animator's run speed, sound volume and pitch, a damage
 * trigger that is active while it moves, and the steering-wheel angle. Speed comes from the
 * rigidbody when there is no rider or the local player rides it. Otherwise it is estimated from
 * the position change between physics steps. lastpos is shared by that estimate and the trigger
 * check, and is updated at the end of every FixedUpdate.
 */
using UnityEngine;

public class SynchronizeVehicle : MonoBehaviour {

	[SerializeField] GameObject DamageTrigger;
	[SerializeField] Transform[] FrontWheels;
	[SerializeField] Transform SteeringWheel;

	public PhotonView photonView;
	public CoverShooter.CharacterMotor User;

	[SerializeField] Animator HorseAnimator;
	[SerializeField] float AnimSpeed = 0.15f;
	[SerializeField] float VolumeM = 0.15f;

	[SerializeField] float PitchStart = 0.7f;
	[SerializeField] float PitchM = 0.15f;

	AudioSource audioSource;
	Rigidbody rigidbody;

	Vector3 lastpos;
	float speed;

	Vector3 Steering = new Vector3(0f, 33.874f, 0f);

	void Awake () {
			photonView = GetComponent<PhotonView> ();
			audioSource = GetComponent<AudioSource> ();
			rigidbody = GetComponent<Rigidbody> ();
	}

	// Use this for initialization
	void Start () {
		lastpos = transform.position;
	}

	public void SetUser(CoverShooter.CharacterMotor cm) {
		User = cm;
		// With no rider, higher angular drag slows leftover spinning.
		if(User==null) {
			rigidbody.angularDrag = 1.5f;
		}
		else {
			rigidbody.angularDrag = 0.05f;
		}
	}

	[PunRPC] public void OnHitPhoton(Vector3 hitpoint, float Damage, int AttackerOwnerId, PhotonMessageInfo info)
	{
		Pool.Spawn (0, hitpoint + transform.position);

	}

	void FixedUpdate() {
		if(User == null || User.isMyPlayer) {
			speed = transform.InverseTransformDirection(rigidbody.velocity).z;
		}
		else {
			// Forward movement since the last step is scaled by 25, then blended halfway from the
			// old speed; moving 0.1 forward gives 2.5, so a speed of 1.0 becomes 1.75.
			speed = Mathf.Lerp(speed, transform.InverseTransformDirection(transform.position - lastpos).z * 25f, 0.5f);
		}

		HorseAnimator.SetFloat ("RunSpeed", speed * AnimSpeed);
		audioSource.volume = Mathf.Abs (speed) * VolumeM;
		// Clamping happens after the volume is set, so reversing is still heard but the pitch
		// never drops below PitchStart.
		if (speed < 0) {
			speed = 0;
		}
		audioSource.pitch = PitchStart + speed * PitchM;

		// The trigger is active only while the vehicle moves more than 0.3 units in one physics
		// step.
		if(Vector3.Distance(lastpos, transform.position) > 0.3f) {
			if(!DamageTrigger.activeSelf) {
				DamageTrigger.SetActive(true);
			}
		}
		else if(DamageTrigger.activeSelf) {
			DamageTrigger.SetActive(false);
		}
		lastpos = transform.position;
	}

	public void SetDirection(float x) {
		// x scales a fixed yaw; 1 gives the full angle and -1 the same angle the other way.
		SteeringWheel.localEulerAngles = Steering * x;
	}

}
