/*
 * Declares an empty class in the Fentera namespace, with no members.
 */
using UnityEngine;

namespace Fentera
{
    public class EditorUtils
    {
    }
}
