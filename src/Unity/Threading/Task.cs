/*
 * A completion flag, with an optional result, that one thread sets and another polls. The Set
 * methods mark the task completed. Wait spins, yielding the thread with Sleep(0), until
 * isCompleted is true, then returns the same object.
 */
namespace Unity.Threading
{
    using System;
    using System.Threading;

    public class Task
    {
        public bool isCompleted { get; protected set; }
        public Exception exception { get; protected set; }
        public bool isSuccessful { get; protected set; }
        public bool isCanceled { get; protected set; }

        public void SetException(Exception exc)
        {
            exception = exc;
            isSuccessful = false;
            isCompleted = true;
        }

        public void SetCanceled()
        {
            // Cancelling leaves isSuccessful unchanged, so it stays false unless already set.
            isCanceled = true;
            isCompleted = true;
        }

        public void SetCompleted()
        {
            isSuccessful = true;
            isCompleted = true;
        }

        public virtual void SetResult(object result)
        {
            SetCompleted();
        }

        public Task Wait()
        {
            while (!isCompleted)
            {
                Thread.Sleep(0);
            }
            return this;
        }
    }

    public class Task<T> : Task
    {
        public T Result { get; protected set; }

        public override void SetResult(object result)
        {
            // A result that isn't a T makes the cast throw before any flag changes, leaving the
            // task incomplete.
            Result = (T)result;
            isSuccessful = true;
            isCompleted = true;
        }

        new public Task<T> Wait()
        {
            base.Wait();
            return this;
        }

    }
}
