/*
 * Holds one integer per customisation type, indexed by CustomisationCard.CustomisationType, with
 * Num as the array length. SetDefaults or SetToCurrentValues allocates the array, so one of them
 * must run before Apply, SetValue, GetValue, MarkAsDirty or IsEqualTo, which all index it
 * directly. Apply and IsEqualTo also index the other instance's array.
 */
using UnityEngine;

public class CustomisationValues
{
	private int [] m_values;
    public CustomisationValues() { }

    public void SetDefaults(int a_gender, int a_origin)
    {
        if (m_values == null)
        {
            m_values = new int[(int)CustomisationCard.CustomisationType.Num];
        }

        m_values[(int)CustomisationCard.CustomisationType.Gender] = a_gender;
        m_values[(int)CustomisationCard.CustomisationType.Origin] = a_origin;
        MarkAsDirty();
    }

    public void SetToCurrentValues()
    {
        if (m_values == null)
        {
            m_values = new int[(int)CustomisationCard.CustomisationType.Num];
        }

        // Copies from the live player customisation; unlike SetDefaults, this does not mark the
        // appearance slots dirty.
        m_values[(int)CustomisationCard.CustomisationType.Gender] = (int)Player.Instance.Customisation.Gender;
        m_values[(int)CustomisationCard.CustomisationType.Origin] = (int)Player.Instance.Customisation.Ethnicity;
        m_values[(int)CustomisationCard.CustomisationType.Style] = Player.Instance.Customisation.Style;
        m_values[(int)CustomisationCard.CustomisationType.Colour] = Player.Instance.Customisation.Colour;
        m_values[(int)CustomisationCard.CustomisationType.HairColour] = Player.Instance.Customisation.HairColour;
        m_values[(int)CustomisationCard.CustomisationType.Sigil] = Player.Instance.Customisation.Sigil;

    }

    public void Apply(CustomisationValues a_newValues)
    {
        for (int i = 0; i < m_values.Length; ++i)
        {
            m_values[i] = a_newValues.m_values[i];
        }
    }
	
	public bool SetValue(CustomisationCard.CustomisationType a_type, int a_value)
	{
		// Value should always be index of an item
		int oldValue = m_values[(int)a_type];
		m_values[(int)a_type] = a_value;

        // True only when the stored value actually changed; setting 3 over 3 returns false.
        return oldValue != a_value;
	}

    public bool SetValue(CustomisationCard.CustomisationType a_type, CustomisationValues a_newValues)
    {
        int value = a_newValues.GetValue(a_type);
        return SetValue(a_type, value);
    }

    public int GetValue(CustomisationCard.CustomisationType a_type)
	{
		return m_values[(int)a_type];
	}

    /// <summary>
    /// Sets the four appearance slots to -1, which no item index matches, so a later SetValue with
    /// any real index returns true and IsEqualTo against real values returns false.
    /// </summary>
    public void MarkAsDirty()
    {
        m_values[(int)CustomisationCard.CustomisationType.Style] = -1;
        m_values[(int)CustomisationCard.CustomisationType.Colour] = -1;
        m_values[(int)CustomisationCard.CustomisationType.HairColour] = -1;
        m_values[(int)CustomisationCard.CustomisationType.Sigil] = -1;
    }

    public bool IsEqualTo(CustomisationValues a_newValues)
    {
        for (int i = 0; i < m_values.Length; ++i)
        {
            if (m_values[i] != a_newValues.m_values[i])
            {
                return false;
            }
        }

        return true;
    }
}
