// Stand-in for the engine's UnityEngine.AnimatorStateInfo: the hashes of an animator state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public int tagHash { get; internal set; }

        public bool IsName(string a_name)
        {
            int l_hash = Animator.StringToHash(a_name);
            return l_hash == fullPathHash || l_hash == shortNameHash;
        }

        public bool IsTag(string a_tag)
        {
            return Animator.StringToHash(a_tag) == tagHash;
        }
    }
}
