/*
 * Creates one T lazily on the first read of Instance and returns that same object afterward; each
 * closed type gets its own, and every read takes the lock.
 */
namespace IXVEVO.SCCM.DeviceGroup.Model
{
    public abstract class Singleton<T> where T : class, new()
    {
        private static object _threadLock = new object();
        private static T _instance = null;

        public static T Instance
        {
            get
            {
                lock (_threadLock)
                {
                    if (null == _instance)
                    {
                        _instance = new T();
                    }
                }

                return _instance;
            }
        }
    }
}
