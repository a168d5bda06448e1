/*
 * Tracks a service's lifecycle with two flags, initialized and running, and tells registered
 * listeners each time the running state changes. Start initializes on demand before running, and
 * Uninitialize stops first, so listeners hear false before the initialized flag clears. Repeating
 * a step is a no-op, so listeners hear only real transitions.
 */
namespace GALTARIO.Common.Service
    {
    //General Service class for server communications
    public abstract class AbstractService : IService
        {
        protected bool _initialized = false;
        protected bool _running = false;
        protected System.Action< bool > runStateListener;

        public bool IsRunning
            {
            get
                {
                return _running;
                }

            // Changes the flag without notifying listeners, unlike Start and Stop.
            protected set
                {
                _running = value;
                }
            }

        protected AbstractService()
            {
            }

        public void RegisterRunStateListener( System.Action< bool > callback )
            {
            // A listener added while running gets true at once, so it doesn't wait for a
            // transition that has already happened; nothing is sent when stopped.
            if( _running ) callback( true );

            runStateListener += callback;
            }

        public void UnregisterRunStateListener( System.Action< bool > callback )
            {
            runStateListener -= callback;
            }

        public virtual void Initialize()
            {
            if( _initialized == false )
                {
                _initialized = true;
                }
            }

        public virtual void Start()
            {
            if( _initialized == false )
                {
                Initialize();
                }

            if( _running == false )
                {
                _running = true;

                if ( runStateListener != null ) runStateListener( _running );
                }
            }

        public virtual void Stop()
            {
            if( _running == true )
                {
                _running = false;

                if ( runStateListener != null ) runStateListener( _running );
                }
            }

        public virtual void Uninitialize()
            {
            if( _running == true )
                {
                Stop();
                }
            if( _initialized == true )
                {
                _initialized = false;
                }
            }
        }
    }
