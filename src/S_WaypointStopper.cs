/*
 * Pauses and releases the parent s_Waypoints mover according to what its trigger touches.
 * Crossroad triggers open a six-second window in which STOP semaphore colliders are ignored, and
 * touching a car chassis plays the mover's beep sound. While the trigger stays inside a car, a
 * chassis or a STOP collider, the code calls StopCollider(true). Car and chassis contacts also
 * start coroutines that call StopCollider(false) after a delay. A GO collider releases the mover
 * at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class S_WaypointStopper : MonoBehaviour
{
	bool isColliding;

	s_Waypoints wp;

	/// <summary>
	/// Set by WaitAndDisable. While it is true, OnTriggerStay skips SemaphoreColliderSTOP.
	/// </summary>
	public bool inCrossRoads;
	Coroutine crossRoadsWait;
	
	void Start ()
	{
		// Cached once. Each handler below assumes the parent object carries an s_Waypoints
		// component.
		wp = transform.parent.gameObject.GetComponent <s_Waypoints>();
	}

	void OnTriggerEnter(Collider col)
	{
		// For 6 s after the last crossroad trigger, red-light colliders are ignored; re-entering
		// stops the earlier wait so it cannot clear the flag first.
		if (col.gameObject.tag == "CrossRoadTrigger")
		{
			if (crossRoadsWait != null) StopCoroutine(crossRoadsWait);
			crossRoadsWait = StartCoroutine(WaitAndDisable());
		}
		else
		{
			if (col.gameObject.tag == "Chasis")
			{
				// Walks only the direct children of the s_Waypoints object and plays each child
				// named BeepBeepSound.
				foreach (Transform carSoundObject in wp.transform )
				{
					if (carSoundObject.name == "BeepBeepSound")
					{
						AudioSource carAlert = carSoundObject.gameObject.GetComponent <AudioSource>();		
						carAlert.Play();
					}
				}
			}
		}
	}


	void OnTriggerExit ()
	{
	}


	void OnTriggerStay(Collider col)
	{

		// These tags leave before any stop logic. Any other tag sets isColliding even if no branch
		// below matches.
		if(col.gameObject.tag == "Waypoint" || col.gameObject.tag == "Turns" || col.gameObject.tag == "WrongDirection" 
		   || col.gameObject.tag == "SpeedLimiter")
		{return;
		}
		else
		{	
			isColliding = true;
		}

		if(col.gameObject.tag == "WaypointCar")
		{
			isColliding = true;
			wp.StopCollider(true);
			// After five seconds this car takes the other car's speedLimit and is released.
			StartCoroutine(WaitAndEvenSpeed(col.gameObject));
		}

		if(col.gameObject.tag == "Chasis")
		{
			isColliding = true; 
			wp.StopCollider(true);
			StartCoroutine(Wait());
		}

		// A STOP collider only stops the mover outside the crossroads window. A GO collider always
		// releases it, whatever inCrossRoads is.
		if(col.gameObject.tag == "SemaphoreColliderSTOP" && !inCrossRoads)
		{
			isColliding = true;
			wp.StopCollider(true);
		}
		else
			if(col.gameObject.tag == "SemaphoreColliderGO")
			{
				isColliding = false;
				wp.StopCollider(false);
			}
	}

	IEnumerator Stoper(Collider col)
	{
		s_Waypoints wp = transform.parent.gameObject.GetComponent <s_Waypoints>();
		wp.StopCollider (true);
		yield return new WaitForSeconds(5);
		wp.StopCollider (false);
	}

	IEnumerator WaitAndEvenSpeed(GameObject other)
	{
		yield return new WaitForSeconds(5);
		// The other car may have been destroyed during the wait. Unity's null check is true for
		// destroyed objects, so the speed copy is skipped and the mover is still released.
		if(other != null)
		{
			wp.speedLimit = other.GetComponent<s_Waypoints>().speedLimit;
		}
		wp.StopCollider (false);
	}

	IEnumerator Wait()
	{
		yield return new WaitForSeconds(3);
		wp.StopCollider (false);
	}

	IEnumerator WaitAndDisable()
	{
		inCrossRoads = true;
		yield return new WaitForSeconds(6);
		inCrossRoads = false;
	}
	IEnumerator Starter()
	{
		s_Waypoints wp = transform.parent.gameObject.GetComponent <s_Waypoints>();
		wp.StopCollider (false);
		yield return new WaitForSeconds(0);
	}
}
