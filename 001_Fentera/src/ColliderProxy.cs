using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes the physics messages of the collider it sits on to the objects that subscribed, so a
/// collider deep in a model can stand for the object that owns the model.
/// </summary>
public class ColliderProxy : MonoBehaviour
{
    private List<GameObject> m_subscribers = new List<GameObject>();

    public void Subscribe(GameObject a_subscriber)
    {
        if (a_subscriber != null && !m_subscribers.Contains(a_subscriber))
        {
            m_subscribers.Add(a_subscriber);
        }
    }

    private void OnTriggerEnter(Collider a_collider)
    {
        Send("OnTriggerEnter", a_collider);
    }

    private void OnTriggerExit(Collider a_collider)
    {
        Send("OnTriggerExit", a_collider);
    }

    private void OnCollisionEnter(Collision a_collision)
    {
        Send("OnCollisionEnter", a_collision);
    }

    private void OnCollisionExit(Collision a_collision)
    {
        Send("OnCollisionExit", a_collision);
    }

    private void OnMouseEnter()
    {
        Send("OnMouseEnter", null);
    }

    private void OnMouseExit()
    {
        Send("OnMouseExit", null);
    }

    private void OnMouseDown()
    {
        Send("OnMouseDown", null);
    }

    private void Send(string a_message, object a_value)
    {
        for (int i = m_subscribers.Count - 1; i >= 0; i--)
        {
            GameObject subscriber = m_subscribers[i];
            if (subscriber == null)
            {
                m_subscribers.RemoveAt(i);
                continue;
            }
            if (subscriber == gameObject)
            {
                continue;
            }
            subscriber.SendMessage(a_message, a_value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
