/*
 * Lets an await end early on cancellation without stopping the awaited task itself.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client
{
	internal static class TaskExtensions
	{
		public async static Task WithCancellation(this Task task, CancellationToken cancellationToken)
		{
			var tcs = new TaskCompletionSource<object>();
			cancellationToken.Register(() => tcs.TrySetCanceled());

			// WhenAny yields whichever finishes first; awaiting it rethrows that task's fault, or
			// TaskCanceledException if the token fired first.
			await (await Task.WhenAny(task, tcs.Task).ConfigureAwait(false)).ConfigureAwait(false);
		}
	}
}
