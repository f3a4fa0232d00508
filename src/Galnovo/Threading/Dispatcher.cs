namespace Galnovo.Threading
{
    /// <summary>
    /// Runs the tasks dispatched to it on the thread that calls ProcessTasks (the main thread,
    /// through ThreadManager.Update).
    /// </summary>
    public class Dispatcher : DispatcherBase
    {
        public void ProcessTasks()
        {
            for (Task task = TakeTask(false); task != null; task = TakeTask(false))
            {
                task.Run();
            }
        }
    }
}
