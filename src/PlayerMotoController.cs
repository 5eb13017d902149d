/*
 * Controls the player bike with the same speed rules and crash handling as the car controller, but
 * steering runs in FixedUpdate and drives a lean angle. The angle rolls the body, turns
 * driving_wheel, and shifts and rolls the main camera. addSpeed tells SoundManager when steering
 * is active.
 */
using UnityEngine;

public class PlayerMotoController : MonoBehaviour
{
	private Transform ThisTransform;
	
	
	public Transform driving_wheel;
	[Header("Кузов")]
	public Transform body;
	
	
	public float speed = 1;
	private float minSpeed = 0.1f;

	[Header("Ускорение")]
	public int acceleration;
	
	[Header("Управляемость")]
	public int handling;

	[Header("Максимальная скорость")]
	public int maxSpeed;

	[Header("Престиж машины")]
	public int prestige;

	[Header("Руки")]
	public GameObject[] arm;

	GameManager gm;
	bool crash;
	/// <summary>
	/// Set to 0.1 while steering and 0 otherwise; SoundManager adds it to the engine pitch.
	/// </summary>
	public float addSpeed = 0f;

	Rigidbody rb;

	/// <summary>
	/// Lean in degrees, moved in steps of 0.6, so a full lean of 6 takes about ten physics steps.
	/// </summary>
	private float angle=0;
	Transform cam;

	SoundManager sm;

	void Start()
	{
		ThisTransform = transform;
		rb = GetComponent<Rigidbody>();

		gm = (FindObjectOfType(typeof(GameManager)) as GameManager);

		// Requires a camera tagged MainCamera, which Turning repositions on every physics step.
		cam = GameObject.FindGameObjectWithTag("MainCamera").transform;

		sm = FindObjectOfType<SoundManager>();
	}
	
	void Update()
	{
		if(!crash)
		{
			Accelerate();
		}
	}

	void FixedUpdate() 
	{
		if(!crash)
		{
			Moving();
			Turning();
		}
	}

	void Turning()
	{
		if(Input.GetKey(KeyCode.D) || gm.r)
        {
        	if(ThisTransform.position.x < 7.5f)
        	{
				if(angle > -6) {angle-= 0.6f;}
				addSpeed = 0.1f;
           		ThisTransform.Translate(Vector3.right *Time.deltaTime *handling);
           	}
        }
        if(Input.GetKey(KeyCode.A) || gm.l)
        {
			if(ThisTransform.position.x > -7.5f)
        	{
				if(angle < 6) {angle+= 0.6f;}
				addSpeed = 0.1f;
           		ThisTransform.Translate(-Vector3.right *Time.deltaTime *handling);
           	}
                       
		}
		// With no steering input, the lean eases back toward 0 by 0.6 per step.
		if(Input.GetKey(KeyCode.A)==false && Input.GetKey(KeyCode.D)==false && gm.r == false && gm.l == false)
		{
			if(angle>0)angle-= 0.6f;
			if(angle<0)angle+= 0.6f;
			addSpeed = 0;
		}
		body.rotation = Quaternion.Euler(body.rotation.x ,
                                 0 ,
                                 angle );
		// The front wheel turns twice the lean in the opposite direction: at angle 6 it sits at
		// -12 degrees.
		driving_wheel.localRotation = Quaternion.Euler(0,-angle*2,0);

		// The camera's x follows the bike, offset by up to 0.4 at full lean, and it rolls with the
		// lean while keeping a 10 degree pitch.
		cam.position = new Vector3(transform.position.x - angle/15, cam.position.y ,cam.position.z);
		cam.localEulerAngles = new Vector3(10,0,angle);
	}

	void Accelerate()
	{
		if(speed > 1 && gm.f == false && Input.GetKey(KeyCode.W) == false)
        {
			speed -= Time.deltaTime *10;
		}
		
        // Forward input gains 10 × acceleration per second until maxSpeed; with no forward input,
        // speed loses 10 per second while above 1.
        if(Input.GetKey(KeyCode.W)||gm.f)
		{
			if(speed < maxSpeed)
			{	
				speed += Time.deltaTime *10 *acceleration;
			}
		}
		if(Input.GetKey(KeyCode.S)||gm.s)
		{
			if(speed > 1)
			{	
				speed -= Time.deltaTime *10 *acceleration;
			}
		}
	}

	void Moving()
	{
		ThisTransform.position = new Vector3(ThisTransform.position.x,
	                                         0,
	                                         ThisTransform.position.z);

		ThisTransform.Translate(Vector3.forward *(Time.deltaTime *speed + minSpeed));
		ThisTransform.rotation = Quaternion.Euler(0 ,
                                 0 ,
                                 0 );
		rb.velocity = Vector3.zero;
	}

	void OnCollisionEnter(Collision coll)
	{
		// A crash needs a botcar hit above half of maxSpeed, using integer division; unlike the
		// car controller, no wheel speed is stopped.
		if(coll.transform.tag == "botcar" && speed > maxSpeed/2)
		{
			(FindObjectOfType(typeof(CameraController)) as CameraController).Speed(speed, (transform.position.z));

			rb.velocity = new Vector3(0,0,10);
			rb.AddForce(-Vector3.forward *25, ForceMode.Impulse);
			crash = true;
			(FindObjectOfType(typeof(GameManager)) as GameManager).Loose();

			FindObjectOfType<SoundManager>().Sound(2);
		}
	}
}
