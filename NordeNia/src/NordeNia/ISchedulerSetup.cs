namespace NordeNia
{
	/// <summary>
	/// The host's scheduler, handed in to the setup dialog.
	/// </summary>
	public interface ISchedulerSetup
	{
		string Status { get; }
		bool HEDStatus { get; }
		void Start();
		void Stop();
		void SetLogLevel(int level);
	}
}
