using System;
using System.Collections;
using UnityEngine;

//ResourceCoroutines should be used for jobs that require processing time, but don't need to be immediate.
//The coroutine will start only after ResourceManager.GameNeedsUpdate has been set to false.
//They should include some sort of yield every N iterations, and also be careful about any shared data.

namespace Galnovo
{
	/// <summary>
	/// Background job that runs only while ResourceManager.GameNeedsUpdate is false.
	/// </summary>
	public class ResourceCoroutine
	{
        public IEnumerator Routine { get; private set; } //the raw job that processes data
        public Coroutine Coroutine { get; private set; }
        /// <summary>
        /// Set once in the constructor; may be null.
        /// </summary>
        public Action OnFinishCallback { get; private set; } //called on RunJob's completion (not job's)

		public ResourceCoroutine( IEnumerator routine, Action finishCallback = null )
        {
            Routine = routine;
            OnFinishCallback = finishCallback;
        }

        /// <summary>
        /// Registers the job before starting it so ResourceManager already tracks it when RunJob
        /// first runs.
        /// </summary>
        public Coroutine Start()
        {
            Singleton<ResourceManager>.Instance.RegisterCoroutine( this, true );
            Coroutine = Singleton<ResourceManager>.Instance.StartCoroutine( RunJob() );
            return Coroutine;
        }

        public void Stop()
        {
            // Deregisters only if the job is still running; once RunJob finishes, it has already
            // deregistered itself.
            if( Singleton<ResourceManager>.Instance.IsJobRunning( Coroutine ) )
            {
                Singleton<ResourceManager>.Instance.StopCoroutine( Coroutine );
                Singleton<ResourceManager>.Instance.RegisterCoroutine( this, false );
            }
        }

        /// <summary>
        /// Waits before each step, so the job only advances while the game has spare time.
        /// </summary>
        private IEnumerator RunJob()
        {
            //start only after getting the greenlight from ResourceManager
            while( ResourceManager.GameNeedsUpdate )
                yield return null;

            //do the actual work
            while( Routine.MoveNext() )
            {
                // Passes the inner yield through, so the routine can wait on anything a coroutine
                // can wait on.
                yield return Routine.Current;

                //can wait for purposes other than moving data around
                //but work done here better go unnoticed or be cheap
                while( ResourceManager.GameNeedsUpdate )
                    yield return null;
            }

            //clean up, and notify
            Singleton<ResourceManager>.Instance.RegisterCoroutine( this, false );
            // Runs only on normal completion; Stop skips it.
            OnFinishCallback?.Invoke();
        }
    }
}
