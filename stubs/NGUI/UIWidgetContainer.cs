// Stand-in for NGUI's UIWidgetContainer: the base of layout and control components.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
