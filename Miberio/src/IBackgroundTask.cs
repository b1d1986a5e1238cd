/*
 * StartBackgroundTask returns an integer id that EndBackgroundTask later takes back.
 */
namespace Miberio
{
	public interface IBackgroundTask
	{
        int StartBackgroundTask();
        void EndBackgroundTask(int taskID);
    }
}
