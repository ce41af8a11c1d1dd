/*
 * Randomly jitters a light chosen by the GameObject's name. A point light's range or a directional
 * light's intensity is nudged by up to ±rangeNum on a timer and pushed back inside
 * minRange..maxRange when it leaves that range.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
 
public class LightScaleManager : MonoBehaviour
{

    public float rangeNum;
    private float timer;
    private float timerLimit = 0.1f;
	public float timerLimitDirectional = 0.1f;
	public float minRange;
    public float maxRange;
    // Update is called once per frame
    void Update()
    {
        if (this.name == "Point light")
        {
            ScaleLight();
        }
       if (this.name == "Directional light")
        {
            DirectionalLight();
        }
    

}
    void DirectionalLight()
    {
		timer += Time.deltaTime;
		if (timer < timerLimitDirectional)
		{
			// For the first timerLimitDirectional of each cycle, intensity is set to 0.0001 and
			// then clamped below. For the rest of the cycle it is jittered every frame, and the
			// cycle ends at twice that period.
			GetComponent<Light>().intensity = 0.0001f;
		}
		if (timer >= timerLimitDirectional)
        {
            if (GetComponent<Light>().intensity > minRange && GetComponent<Light>().intensity < maxRange)
            {
                float random = UnityEngine.Random.Range(-rangeNum, rangeNum);
                GetComponent<Light>().intensity += random;

            
            }
                if (timer >= timerLimitDirectional * 2)
                {
                    timer = 0f;
                }
            }

        


        if (GetComponent<Light>().intensity < minRange)
        {
            // Out-of-range values move 1 inside the bound; for example, minRange 2 and maxRange 8
            // put a low value at 3 and a high one at 7.
            GetComponent<Light>().intensity = minRange + 1;
        }
        if (GetComponent<Light>().intensity > maxRange)
        {
            GetComponent<Light>().intensity = maxRange - 1;
        }
    }
    void ScaleLight()
    {
        timer += Time.deltaTime;
    if (timer >= timerLimit && GetComponent<Light>().range > minRange && GetComponent<Light>().range < maxRange)
    {
        float random = UnityEngine.Random.Range(-rangeNum, rangeNum);
        GetComponent<Light>().range += random;
            timer = 0f;
    }

    if (GetComponent<Light>().range < minRange)
    {
        GetComponent<Light>().range = minRange + 1;
    }
    if (GetComponent<Light>().range > maxRange)
    {
        GetComponent<Light>().range = maxRange - 1;
    }
}

}
