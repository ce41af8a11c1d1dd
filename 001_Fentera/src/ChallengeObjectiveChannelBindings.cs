/*
 * Exposes the first ten objective channels of the current Challenge instance as named properties,
 * so they can be looked up by name through reflection. Each getter indexes
 * Challenge.Instance.ObjectiveChannels at call time, and GetChannelProperty maps an index to the
 * matching ChannelN property.
 */
using System.Reflection;
using UnityEngine;

public class ChallengeObjectiveChannelBindings : MonoBehaviour
{
    /// <summary>
    /// Throws when the current challenge has fewer channels than the index being read.
    /// </summary>
    public ObjectiveChannel Channel0 { get { return Challenge.Instance.ObjectiveChannels[ 0 ]; } }
    public ObjectiveChannel Channel1 { get { return Challenge.Instance.ObjectiveChannels[ 1 ]; } }
    public ObjectiveChannel Channel2 { get { return Challenge.Instance.ObjectiveChannels[ 2 ]; } }
    public ObjectiveChannel Channel3 { get { return Challenge.Instance.ObjectiveChannels[ 3 ]; } }
    public ObjectiveChannel Channel4 { get { return Challenge.Instance.ObjectiveChannels[ 4 ]; } }
    public ObjectiveChannel Channel5 { get { return Challenge.Instance.ObjectiveChannels[ 5 ]; } }
    public ObjectiveChannel Channel6 { get { return Challenge.Instance.ObjectiveChannels[ 6 ]; } }
    public ObjectiveChannel Channel7 { get { return Challenge.Instance.ObjectiveChannels[ 7 ]; } }
    public ObjectiveChannel Channel8 { get { return Challenge.Instance.ObjectiveChannels[ 8 ]; } }
    public ObjectiveChannel Channel9 { get { return Challenge.Instance.ObjectiveChannels[ 9 ]; } }

    public static PropertyInfo GetChannelProperty( int a_index )
    {
        // Example: index 3 gives "Channel3". Indexes outside 0 to 9 match no property, and
        // GetProperty returns null.
        var channel = "Channel" + a_index;
        return typeof( ChallengeObjectiveChannelBindings ).GetProperty( channel, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance );
    }
}
