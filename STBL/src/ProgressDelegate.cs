/// <summary>
/// Receives a reflash run's progress as a percentage from 0 to 100.
/// </summary>
public delegate void ProgressDelegate(int progressPercentage);
