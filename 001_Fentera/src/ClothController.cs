/*
 * Switches Unity Cloth simulation on or off for every active cloth object through one static flag.
 * Each controller adds itself to a shared static list while enabled and removes itself when
 * disabled. Setting EnableCloth walks that list, and Awake applies the current flag to objects
 * that appear later. Cloth marked essential keeps simulating whatever the flag says.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ClothController : MonoBehaviour
{
    /***********************************************************************
	* STATIC VARIABLES
	***********************************************************************/

    private static List<ClothController> s_clothControllers = new List<ClothController>(50);

    private static bool s_enableCloth = true;
    public static bool EnableCloth
    {
        get { return s_enableCloth; }
        set
        {
            // Assigning the same value does nothing, so the list is walked only on real changes.
            if(s_enableCloth != value)
            {
                s_enableCloth = value;
                for(int i = 0; i < s_clothControllers.Count; ++i)
                {
                    s_clothControllers[i].SetEnabled( s_enableCloth );
                }
            }
        }
    }


    /***********************************************************************
	* EXPOSED MEMBER VARIABLES
	***********************************************************************/

    [SerializeField]
    private bool m_essentialCloth;

    [SerializeField]
    private bool m_hideRenderer;


    /***********************************************************************
	* MEMBER VARIABLES
	***********************************************************************/

    private Cloth m_cloth;


    /***********************************************************************
	* MEMBER METHODS
	***********************************************************************/

    public void SetEnabled( bool a_enabled )
    {
        if( m_cloth && m_hideRenderer )
        {
            gameObject.SetActive( false );
        }

        // Objects without a Cloth component are skipped. Essential cloth stays enabled even when
        // a_enabled is false.
        if(m_cloth)
        {
            m_cloth.enabled = m_essentialCloth ? true : a_enabled;
        }
    }


    /***********************************************************************
	* UNITY METHODS
	***********************************************************************/

    private void OnEnable()
    {
        s_clothControllers.Add( this );
    }

    private void OnDisable()
    {
        s_clothControllers.Remove( this );
    }


    private void Awake()
    {
        // Awake runs before the first OnEnable, so the cloth is cached and set before the
        // controller joins the shared list.
        m_cloth = GetComponent<Cloth>();
        SetEnabled( EnableCloth );
    }
}
