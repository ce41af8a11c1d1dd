using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Throws the dice of the dice game. It holds a set of dice; the first ones, as many as are in
/// play, are the active dice. A throw tumbles every active die that is not locked and lets it come
/// to rest on a random face; locked dice keep the face they show.
/// </summary>
public class DiceRoller : MonoBehaviour
{
    private static readonly Vector3[] k_faceAxes =
    {
        Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, Vector3.back
    };

    [SerializeField]
    private Die[] m_dice = new Die[0];

    /// <summary>
    /// How long the dice tumble before they come to rest.
    /// </summary>
    [SerializeField]
    private float m_rollDuration = 1.2f;

    /// <summary>
    /// Degrees a second a tumbling die turns at the start of a throw.
    /// </summary>
    [SerializeField]
    private float m_tumbleSpeed = 900.0f;

    private List<Die> m_activeDice = new List<Die>();
    private bool m_isRolling;

    /// <summary>
    /// The dice in play.
    /// </summary>
    public List<Die> ActiveDice
    {
        get { return m_activeDice; }
    }


    /// <summary>
    /// The sum of the faces the active dice show.
    /// </summary>
    public int Total
    {
        get
        {
            int total = 0;
            for (int i = 0; i < m_activeDice.Count; i++)
            {
                total += m_activeDice[i].GetSideValue(Vector3.up);
            }
            return total;
        }
    }

    /// <summary>
    /// Puts a_count dice in play (at most as many as the roller has) and unlocks them; the others
    /// are hidden.
    /// </summary>
    public void SetDiceCount(int a_count)
    {
        m_activeDice.Clear();
        for (int i = 0; i < m_dice.Length; i++)
        {
            Die die = m_dice[i];
            if (die == null)
            {
                continue;
            }

            bool active = m_activeDice.Count < a_count;
            die.gameObject.SetActive(active);
            die.MarkLocked = false;
            if (active)
            {
                m_activeDice.Add(die);
            }
        }
    }

    public void UnlockAll()
    {
        for (int i = 0; i < m_activeDice.Count; i++)
        {
            m_activeDice[i].MarkLocked = false;
        }
    }

    /// <summary>
    /// Throws the active dice that are not locked; a_callback runs once they are all at rest.
    /// </summary>
    public void Roll(Action a_callback)
    {
        if (m_isRolling)
        {
            return;
        }
        StartCoroutine(DoRoll(a_callback));
    }

    /// <summary>
    /// Puts the dice away.
    /// </summary>
    public void Clear()
    {
        StopAllCoroutines();
        m_isRolling = false;
        SetDiceCount(0);
    }

    private IEnumerator DoRoll(Action a_callback)
    {
        m_isRolling = true;

        List<Die> rolling = new List<Die>();
        List<Vector3> spinAxes = new List<Vector3>();
        for (int i = 0; i < m_activeDice.Count; i++)
        {
            if (!m_activeDice[i].MarkLocked)
            {
                rolling.Add(m_activeDice[i]);
                spinAxes.Add(UnityEngine.Random.onUnitSphere);
            }
        }

        // Tumbles, slowing down towards the end of the throw.
        float elapsed = 0.0f;
        while (elapsed < m_rollDuration)
        {
            float speed = m_tumbleSpeed * (1.0f - elapsed / m_rollDuration);
            for (int i = 0; i < rolling.Count; i++)
            {
                rolling[i].transform.Rotate(spinAxes[i], speed * Time.deltaTime, Space.World);
            }
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Each die lands with one of its six faces up, all equally likely, turned any way about
        // the vertical.
        for (int i = 0; i < rolling.Count; i++)
        {
            Vector3 faceAxis = k_faceAxes[UnityEngine.Random.Range(0, k_faceAxes.Length)];
            Quaternion faceUp = Quaternion.FromToRotation(faceAxis, Vector3.up);
            rolling[i].transform.rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0.0f, 360.0f), Vector3.up) * faceUp;
        }

        m_isRolling = false;
        if (a_callback != null)
        {
            a_callback();
        }
    }
}
