/*
 * Extension methods that turn an Action or Func<T> into a Task. AsTask only builds the task, while
 * RunAsync hands the delegate to a TaskDistributor, by default the one held by the ThreadManager
 * singleton.
 */
using System;

namespace Galnovo.Threading;

public static class ActionExtension
{
	public static Task AsTask(this Action that)
	{
		return Task.Create(that);
	}

	public static Task<T> AsTask<T>(this Func<T> that)
	{
		return new Task<T>(that);
	}

	public static Task RunAsync(this Action that)
	{
		return RunAsync(that, Singleton<ThreadManager>.Instance.TaskDistributor);
	}

	public static Task RunAsync(this Action that, TaskDistributor target)
	{
		return target.Dispatch(that);
	}

	public static Task<T> RunAsync<T>(this Func<T> that)
	{
		return RunAsync(that, Singleton<ThreadManager>.Instance.TaskDistributor);
	}

	public static Task<T> RunAsync<T>(this Func<T> that, TaskDistributor target)
	{
		return target.Dispatch(that);
	}
}
