using UnityEngine;

namespace FMSMachine.Core
{
    /// <summary>
    /// Base of states and transitions: Init when activated, Dispose when the machine lets it go,
    /// OnPause when the application is paused.
    /// </summary>
    public class BaseFMSItem : MonoBehaviour
    {
        bool _disposed = false;
        bool _paused = false;

        public bool isDisposed
        {
            get { return _disposed; }
        }

        public bool isPaused
        {
            get { return _paused; }
        }

        public virtual void Init()
        {
            _disposed = false;
        }

        public virtual void Dispose()
        {
            _disposed = true;
            Destroy(gameObject);
        }

        public void Pause()
        {
            _paused = true;
            OnPause();
        }

        public virtual void OnPause()
        {
        }

        void OnApplicationPause(bool pause)
        {
            if (pause)
                OnPause();
            else
                _paused = false;
        }
    }
}
