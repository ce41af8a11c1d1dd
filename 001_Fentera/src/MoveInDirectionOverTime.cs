/*
 * Once delay seconds have accumulated, moves the object every frame along m_direction in its local
 * space, at m_speed scaled by the direction's length.
 */
using UnityEngine;

public class MoveInDirectionOverTime : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_direction;
    [SerializeField]
    private float m_speed;
public float delay;
    float timer;

    private bool run;

    // Update is called once per frame
    void Update()
    {
        if (!run)
        {
            timer += Time.deltaTime;
            if (timer > delay)
            {
                run = true;
            }
        }
        if (run)
        {
            transform.Translate(m_direction * Time.deltaTime * m_speed);
        }
    }
}
