/*
 * Drives the player car along a straight course. Update reads the keys or the GameManager's r, l,
 * f and s flags to change speed and side position, and FixedUpdate moves the car forward by the
 * current speed. Position, rotation and velocity are set directly on each physics step, so the
 * Rigidbody matters mainly for collisions. A fast hit on a botcar sets crash, which stops both
 * loops, and notifies the camera, GameManager and SoundManager.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerCarController : MonoBehaviour
{
	private Transform ThisTransform;
	
	[Header("Колеса")]
    public Transform[] wheel;

	[Header("Кузов")]
	public Transform body;
	
	/// <summary>
	/// Wheel spin in degrees per second; a crash sets it to 0.
	/// </summary>
	public int Wheelspeed = 1000;
	
	public float speed = 1;
	/// <summary>
	/// Added to every physics step's forward move, so the car creeps forward even when speed is
	/// zero.
	/// </summary>
	private float minSpeed = 0.1f;

	[Header("Ускорение машины")]
	public int acceleration;

	[Header("Управляемость машины")]
	public int handling;

	[Header("Максимальная скорость машины")]
	public int maxSpeed;

	[Header("Престиж машины")]
	public int prestige;

	GameManager gm;
	bool crash;

	Rigidbody rb;
	void Start()
	{
		ThisTransform = transform;
		rb = GetComponent<Rigidbody>();

		// A GameManager must exist in the scene, because its flags are read every frame alongside
		// the keyboard.
		gm = (FindObjectOfType(typeof(GameManager)) as GameManager);
	}
	
	void Update()
	{
		if(!crash)
		{
			Accelerate();
			Turning();
		}
	}

	void FixedUpdate() 
	{
		if(!crash)
		{
			Moving();
		}
	}

	//поворот
	void Turning()
	{
		if(Input.GetKey(KeyCode.D) || gm.r)
        {
        	// Steering only moves the car while it is inside x ±7.5, at handling units per second.
        	if(ThisTransform.position.x < 7.5f)
        	{
           		ThisTransform.Translate(Vector3.right *Time.deltaTime *handling);
				body.rotation = Quaternion.Euler(body.eulerAngles.x ,
                                 3f ,
                                 3f );
           	}
        }
        if(Input.GetKey(KeyCode.A) || gm.l)
        {
			if(ThisTransform.position.x > -7.5f)
        	{
           		ThisTransform.Translate(-Vector3.right *Time.deltaTime *handling);
				body.rotation = Quaternion.Euler(body.eulerAngles.x ,
                                 -3f ,
                                 -3f );
           	}
                       
		}
		// Holding both directions straightens the body.
		if(Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.A)|| gm.r && gm.l)
		{
			body.rotation = Quaternion.Euler(body.eulerAngles.x ,
                                 0 ,
                                 0 );
		}
        // Releasing either key fully resets the body's tilt.
        if(Input.GetKeyUp(KeyCode.D)|| Input.GetKeyUp(KeyCode.A))
        {
        	body.rotation = Quaternion.Euler(0 ,
                                 0 ,
                                 0 );
        }
	}
	//Ускорение
	void Accelerate()
	{
		// Without the forward key or flag, speed drops 10 units per second until it reaches 1.
		if(speed > 1 && gm.f == false && Input.GetKey(KeyCode.W) == false)
        {
			speed -= Time.deltaTime *10;
		}
		// Pitch is cleared every frame, so the forward or brake lean below shows only while that
		// input is held.
		body.rotation = Quaternion.Euler(0 ,
                                 body.rotation.y ,
                                 body.rotation.z );

        if(Input.GetKey(KeyCode.W)||gm.f)
		{

			// Speed rises by 10 × acceleration per second until maxSpeed is reached; with
			// acceleration 3 at 60 frames per second, that is 0.5 per frame.
			if(speed < maxSpeed)
			{	
				speed += Time.deltaTime *10 *acceleration;
				body.rotation = Quaternion.Euler(-2f ,
                                 body.rotation.y ,
                                 body.rotation.z );
			}
			FindObjectOfType<SoundManager>().Sound(1);
		}
		if(Input.GetKey(KeyCode.S)||gm.s)
		{
			// Braking uses the same rate and stops once speed is at 1 or below.
			if(speed > 1)
			{	
				speed -= Time.deltaTime *10 *acceleration;
				body.rotation = Quaternion.Euler(2f ,
                                 body.rotation.y ,
                                 body.rotation.z );
			}
		}
	}

	//Движение
	void Moving()
	{
		// Height is pinned to 0 and rotation and velocity are reset on each step, so physics
		// forces cannot tip or push the car.
		ThisTransform.position = new Vector3(ThisTransform.position.x,
	                                         0,
	                                         ThisTransform.position.z);

		ThisTransform.Translate(Vector3.forward *(Time.deltaTime *speed + minSpeed));
		ThisTransform.rotation = Quaternion.Euler(0 ,
                                 0 ,
                                 0 );
		rb.velocity = Vector3.zero;
		for(int i = 0; i < wheel.Length; i++)
		{
			wheel[i].Rotate(Vector3.right,Time.deltaTime *Wheelspeed);
		}
	}

	//Столкновение с препятствием
	void OnCollisionEnter(Collision coll)
	{
		// maxSpeed/2 is integer division: maxSpeed 45 gives 22, so a crash needs speed above 22.
		if(coll.transform.tag == "botcar" && speed > maxSpeed/2)
		{
			(FindObjectOfType(typeof(CameraController)) as CameraController).Speed(speed, (transform.position.z));

			rb.velocity = new Vector3(0,0,10);
			Wheelspeed = 0;
			rb.AddForce(-Vector3.forward *25, ForceMode.Impulse);
			// Setting crash ends all further input and movement in Update and FixedUpdate.
			crash = true;
			(FindObjectOfType(typeof(GameManager)) as GameManager).Loose();

			FindObjectOfType<SoundManager>().Sound(2);
		}
	}
}
