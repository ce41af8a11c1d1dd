// Stand-in for Tacticsoft's TableView component: the game only imports the namespace, so the component keeps no state.
using UnityEngine;

namespace Tacticsoft
{
    public class TableView : MonoBehaviour
    {
    }
}
