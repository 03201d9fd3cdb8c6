/*
 * Lazily creates one T for each closed type and registers it with EventSystem.AddEventSingleton.
 * It keeps whatever that call returns, cast to T, and returns it on every later access.
 */
namespace com.fenvito.blackbox.Framework.Events
{
    public class EventSingleton<T> : IEventSingleton, IEvent where T: class, IEventSingleton, new()
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)EventSystem.AddEventSingleton(new T());
                }

                return _instance;
            }
        }
    }
}
