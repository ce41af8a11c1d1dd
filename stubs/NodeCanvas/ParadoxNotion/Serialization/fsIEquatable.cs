// Stand-in for ParadoxNotion's fsIEquatable: a type's own equality for serialized-value comparison.
namespace ParadoxNotion.Serialization
{
    public interface fsIEquatable
    {
        bool fsEquals(object a_other);
    }
}
