/// <summary>
/// Receives each stage change from STBLReflash while it flashes a chip.
/// </summary>
public delegate void StatusDelegate(STBL_STATUS status);
