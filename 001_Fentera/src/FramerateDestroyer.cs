/*
 * Spins for over 100 ms inside Update on nine of every twenty frames, those with frameCount mod 20
 * between 11 and 19.
 */
using UnityEngine;
using System.Diagnostics;


public class FramerateDestroyer : MonoBehaviour
{
	private void Update()
	{
		if (Time.frameCount % 20 > 10)
		{
		    var w = new Stopwatch();
		    w.Reset();
		    w.Start();
			while (true)
			{
				if (w.ElapsedMilliseconds > 100)
				{
					break;
				}
			}
		}
	}
}
