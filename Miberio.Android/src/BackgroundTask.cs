/*
 * Implements the background-task interface by logging alone; each start returns the next number
 * from a counter held by this instance.
 */
using Miberio.Core.Interfaces;
using Xamarin.Forms;

namespace Miberio.Android
{
	public class BackgroundTask : IBackgroundTask
	{


        private readonly ILogger _logger;

        private int _taskId;

		public BackgroundTask()
		{
			_logger = DependencyService.Get<ILogger>();
		}

        public int StartBackgroundTask()
        {
            // The counter is incremented before it is returned, so the first id is 1. Ids are not
            // stored anywhere, so EndBackgroundTask only logs whatever number it is given.
            _taskId++;
            _logger.Log("Starting Background Task {0}", _taskId);
            return _taskId;
        }

        public void EndBackgroundTask(int taskID)
        {
            _logger.Log("Background Task {0} completed.", taskID);
        }
    }
}
