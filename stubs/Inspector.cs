// Stand-in of Unity's inspector, for the host: sets a component's serialized field by name, as a
// scene file would.
using System.Linq;
using System.Reflection;

namespace StandIn
{
    public static class Inspector
    {
        public static T Set<T>(T target, string field, object value)
        {
            FieldInfo f = UnityEngine.Serializer.Fields(target.GetType()).First(x => x.Name == field);
            f.SetValue(target, value);
            return target;
        }
    }
}
