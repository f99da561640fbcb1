/*
 * Data holders: DownloadQueue names a download's source URL, local path and title;
 * DownloadQueueStatus pairs an HTTP status with a message.
 */
using System.Net;

namespace RalreLor.Droid
{
	public class DownloadQueueStatus 
	{
		public DownloadQueueStatus ()
		{
		}

		public HttpStatusCode DLStatus { get; set; }
		public string StatusMessage { get; set; }
	}

	public class DownloadQueue
	{
		public DownloadQueue ()
		{
		}

		public string DownloadURL { get; set; }
		public string LocalPath { get; set; }
		public string QueueTitle { get; set; }
	}
}
