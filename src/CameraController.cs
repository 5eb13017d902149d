/*
 * Follows the player at a fixed height and z offset until Speed is called. After that, a marker
 * advances from the crash z at the given speed, and the camera trails 9 units behind it.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{
	
	private Transform aim;
	private bool isCrash;
	private float speed;
	private GameObject marker;
	private float crashpoint;
	void Start () 
	{
		aim = GameObject.FindGameObjectWithTag ("Player").transform;
		marker = new GameObject();
	}
	void FixedUpdate()
	{
		
		
		Position();
	}
	void Update () 
	{
		
		
	}
	
	void Position()
	{
		if (!isCrash) 
		{
			transform.position = new Vector3(transform.position.x, aim.position.y + 2.358f, aim.position.z - 0.212f);
		}
		else
		{
			// The added 0.1 keeps the marker moving even when speed is zero.
			marker.transform.Translate(Vector3.forward * (Time.deltaTime * speed + 0.1f));
			
			transform.position = new Vector3(transform.position.x, transform.position.y, marker.transform.position.z - 9f);
		}
	}
	/// <summary>
	/// crashZ is the z position the marker starts from after a crash.
	/// </summary>
	public void Speed(float spd, float crashZ)
	{
		isCrash = true;
		speed = spd;
		marker.transform.position = new Vector3(0 ,0 ,crashZ);
		crashpoint = crashZ;
		
	}
	
}
