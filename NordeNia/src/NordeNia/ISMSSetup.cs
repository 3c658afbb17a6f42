namespace NordeNia
{
	/// <summary>
	/// The host's SMS manager, handed in to the setup dialog.
	/// </summary>
	public interface ISMSSetup
	{
	}
}
