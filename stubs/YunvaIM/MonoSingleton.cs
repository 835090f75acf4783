// Stand-in for the YunvaIM voice chat SDK's MonoSingleton<T>. The SDK's is a component that gets the
// native answers; this stand-in answers at once, so a plain lazily made object is enough.
namespace YunvaIM
{
    public class MonoSingleton<T> where T : MonoSingleton<T>, new()
    {
        private static T s_instance;

        public static T instance { get { return s_instance ?? (s_instance = new T()); } }
    }
}
