/*
 * Loops the engine clip, adjusts its pitch and volume each frame from the bike's speed, and swaps
 * to the crash sound.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{

	public AudioClip carSound;

	public AudioClip ccrashSound;

	private AudioSource aud;

	float maxSpeed;

	void Start()
	{
		aud = GetComponent<AudioSource>();
		aud.clip = carSound;
		aud.Play();
		// Max speed, including upgrades, of the car saved as "currCar".
		maxSpeed = PlayerPrefs.GetInt("MaxSpeedCar" + PlayerPrefs.GetInt("currCar"));
	}

	public void Sound(int i)
	{
		// Only code 2 has an effect: it stops the engine and plays the crash clip.
		if(i == 2)
		{
			aud.Stop();
			aud.PlayOneShot(ccrashSound);
		}
	}

	void Motor()
	{
		// At half of max speed the ratio is 25, giving pitch 0.6 + 25/30 ≈ 1.43 plus addSpeed and
		// volume ≈ 0.28.
		if(FindObjectOfType<PlayerMotoController>().speed*50/maxSpeed < 50)
			aud.pitch = 0.6f + FindObjectOfType<PlayerMotoController>().speed*50/maxSpeed/30 + FindObjectOfType<PlayerMotoController>().addSpeed;
		else
			aud.pitch = 0.6f + 50f/30 + FindObjectOfType<PlayerMotoController>().addSpeed;

		if(FindObjectOfType<PlayerMotoController>().speed*50/maxSpeed < 50)
			aud.volume = 0.2f + FindObjectOfType<PlayerMotoController>().speed*50/maxSpeed/300;
	}

	public void StopSound()
	{
		aud.Stop();
	}

	void Update()
	{
		Motor();	
	}
}
