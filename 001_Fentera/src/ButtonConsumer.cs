/// <summary>
/// Records, per button index, which object may consume a pending press or release. Process then
/// clears the matching pending input through Fentera.InputManager for the object it is given, and
/// drops every registration. A registration therefore lasts only until the next Process call,
/// whichever object that call names.
/// </summary>
public class ButtonConsumer
{
    private UnityEngine.Object[] m_objectToConsumeButtonPress = new UnityEngine.Object[42];
    private UnityEngine.Object[] m_objectToConsumeButtonRelease = new UnityEngine.Object[42];

    public void SetObjectToConsumeButtonPress(InputButton a_button, UnityEngine.Object a_object)
    {
        m_objectToConsumeButtonPress[(int)a_button] = a_object;
    }

    public void SetObjectToConsumeButtonRelease(InputButton a_button, UnityEngine.Object a_object)
    {
        m_objectToConsumeButtonRelease[(int)a_button] = a_object;
    }

    public void Process(UnityEngine.Object a_object)
    {
        for (int i=0; i<42; i++)
        {
            InputButton button = (InputButton)i;
            if (ReferenceEquals(m_objectToConsumeButtonPress[i], a_object))
            {
                Fentera.InputManager.Instance.ClearButtonPressed(button);
            }

            if (ReferenceEquals(m_objectToConsumeButtonRelease[i], a_object))
            {
                Fentera.InputManager.Instance.ClearButtonReleased(button);
            }

            // Both slots are reset for every index, matched or not, so a registration for a
            // different object is dropped as well.
            m_objectToConsumeButtonPress[i] = null;
            m_objectToConsumeButtonRelease[i] = null;
        }
    }
}
