/*
 * Drives a bot car forward along its local z at a random speed while spinning its wheels, brakes
 * when a raycast finds another bot car close ahead, and stops on any collision. When the player
 * leaves its trigger, GameManager.Overtaking is called. A once-per-second check removes the car
 * once the player is more than 10 units ahead.
 */
using UnityEngine;
using System.Collections;

public class BotsCarController : MonoBehaviour 
{
	public Transform[]wheel;
	private int speed = 1000;
	private float movingspeed = 20f;
	private float wheelspeed = 1000f;
	private Transform player;
	private Rigidbody rb;
	private bool crash;
	private bool wasSpawn;
	private GameManager gm;
	private RaycastHit hit;
	private Transform _tr;
	
	
	void Start() 
	{
		_tr = transform;
		gm = FindObjectOfType (typeof(GameManager)) as GameManager;
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		rb = GetComponent<Rigidbody> ();
		// With int arguments Random.Range returns an integer from 20 to 49, because the upper
		// bound is exclusive.
		movingspeed = Random.Range (20, 50);
		StartCoroutine ("LifeTime");
	}
	void FixedUpdate ()
	{
		Moving ();
		RayCaster ();
	}
	void Moving()
	{
		_tr.position = new Vector3 (transform.position.x, 0f, transform.position.z);
		_tr.Translate (Vector3.forward * (Time.deltaTime * movingspeed));
		for(int i = 0; i < wheel.Length; i++)
		wheel[i].Rotate(Vector3.right * Time.deltaTime * wheelspeed);
		if (crash && movingspeed > 0) 
		{
			movingspeed -= 0.1f;
		}
	}



	void OnTriggerExit(Collider coll)
	{
		if (coll.CompareTag ("Player")) 
		{
			gm.Overtaking ();
			
		}
	}

	void OnCollisionEnter(Collision coll)
	{
		// wasSpawn stays false until the first LifeTime tick, so two bot cars that collide within
		// their first second destroy each other.
		if (coll.transform.tag == "botcar" && !wasSpawn) 
		{
			Destroy(gameObject);
			Destroy (coll.gameObject);
		}
		rb.velocity = Vector3.zero;
		wheelspeed = 0; 
		movingspeed = 0; 
		crash = true;
		
	}
	void OnCollisionExit()
	{
		rb.constraints = RigidbodyConstraints.FreezeRotation;
		
	}

	IEnumerator LifeTime()
	{
		yield return new WaitForSeconds(1f);
		if (player.position.z - transform.position.z > 0) 
		{
			if (player.position.z - transform.position.z > 10) 
			{
				
				Destroy (gameObject);
			}
		}
		wasSpawn = true;
		StartCoroutine ("LifeTime");
	}
	void RayCaster()
	{
		Vector3 source = new Vector3(_tr.position.x, _tr.position.y + 1f, _tr.position.z);
		if (Physics.Raycast (source, Vector3.forward, out hit) && hit.transform.tag == "botcar") 
		{
			if(hit.transform.position.z - _tr.position.z < 15f)
			{
				if(movingspeed > 0)
				{
					
					// Braking grows as the gap shrinks. With a 10-unit gap and a 0.02 s step,
					// speed drops by 2. Mathf.Max keeps the speed from going negative.
					movingspeed = Mathf.Max(0f, movingspeed - Time.deltaTime * 1000f / (hit.transform.position.z - _tr.position.z));
				}
			}
			else if (movingspeed < 50)
			{
				movingspeed += Time.deltaTime * 10f;
			}
			
		}
		
	}
}
