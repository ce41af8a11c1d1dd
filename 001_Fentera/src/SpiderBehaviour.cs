/*
 * After a random delay of 20 to 40 seconds, plays one randomly chosen spider animation. Ten
 * seconds after the delay, it hides and stops all five spider objects, resets the timer and draws
 * a new delay. allowGetRandom lets only one event fire per cycle.
 */
using UnityEngine;

public class SpiderBehaviour : MonoBehaviour {

	public GameObject Spider_Book;
	public GameObject Spider_Peak;
	public GameObject Spider_Run;
	public GameObject Spider_Book_Right;
	public GameObject Spider_Peak_Right;

	// Random Event Timer Values
	private float timer = 0f;
	public float randomDelay = 0f;
	// Random Event Type
	private int randomEvent;
	private bool allowGetRandom = true;

	// Use this for initialization
	void Start () {
		randomDelay = Random.Range(20f, 40f);
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;

		// The one-second window and the flag together make the event fire once per cycle.
		if(timer >= randomDelay && timer <= (randomDelay+1f) && allowGetRandom == true)
		{
			// Integer Random.Range excludes 9, so values run from 0 to 8. Each of the four book
			// and peak objects gets two values and Spider_Run gets one, so the run is half as
			// likely.
			randomEvent = Random.Range(0, 9);

			if(randomEvent == 0 || randomEvent == 1)
			{
				Spider_Book.SetActive(true);
				
				Spider_Book.transform.GetComponent<Animation>().Play();
			}
			
			if (randomEvent == 2 || randomEvent == 3)
			{
				Spider_Peak.SetActive(true);

				Spider_Peak.transform.GetComponent<Animation>().Play();
			}
			
			if (randomEvent == 4 || randomEvent == 5)
			{
				Spider_Book_Right.SetActive(true);

				Spider_Book_Right.transform.GetComponent<Animation>().Play();
			}

			if (randomEvent == 6 || randomEvent == 7)
			{
				Spider_Peak_Right.SetActive(true);

				Spider_Peak_Right.transform.GetComponent<Animation>().Play();
			}

			if(randomEvent == 8)
			{
				Spider_Run.SetActive(true);
				
				Spider_Run.transform.GetComponent<Animation>().Play();
			}

			allowGetRandom = false;
		}

		// A one-second window again. It hides and stops all five objects, whichever one played.
		if(timer >= (randomDelay+10f) && timer <= (randomDelay+11f))
		{
			Spider_Book.SetActive(false);
			Spider_Peak.SetActive(false);
			Spider_Book_Right.SetActive(false);
			Spider_Peak_Right.SetActive(false);
			Spider_Run.SetActive(false);
						
			Spider_Book.transform.GetComponent<Animation>().Stop();
			Spider_Peak.transform.GetComponent<Animation>().Stop();
			Spider_Run.transform.GetComponent<Animation>().Stop();
			Spider_Book_Right.transform.GetComponent<Animation>().Stop();
			Spider_Peak_Right.transform.GetComponent<Animation>().Stop();

			randomDelay = Random.Range(20f, 40f);
			timer = 0f;
			allowGetRandom = true;
		}
	}
}
