// Stand-in for NGUI's UIDragScrollView: links a control to the scroll view that dragging it would move.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
