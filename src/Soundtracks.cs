/*
 * Plays the clips one after another in a loop from a single instance. Awake destroys this object
 * when an instance is already recorded, and Update starts the next clip whenever playback stops.
 */
using UnityEngine;

public class Soundtracks : MonoBehaviour {

	AudioSource source;

	private static Soundtracks _Instance;

	public static Soundtracks Instance
	{
		get
		{
			if(_Instance == null)
			{
				_Instance = GameObject.FindObjectOfType<Soundtracks>();
			}
			return _Instance;
		}
	}


	public AudioClip[] clips;
	private int no;

	// Use this for initialization
	void Awake () 
	{
		source = GetComponent<AudioSource> ();

		if (_Instance) {
			Destroy (gameObject);
		} else {
			_Instance = this;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!source.isPlaying && source.isActiveAndEnabled)
		{
			source.clip = clips[no];
			source.Play();
			no++;

			// Wraps back to the first clip after the last, so with 3 clips the order is 0, 1, 2,
			// 0.
			if(no == clips.Length)
			{
				no = 0;
			}
		}

	}
}
