/// <summary>
/// Stages of a reflash run; SendFile ends each run with DONE_STATUS or ERROR_STATUS.
/// </summary>
public enum STBL_STATUS
{
    INITIALIZING = 0,
    LOADING_MAP_FILE = 1,
    LOAD_IMAGE_FILE = 2,
    ERASING = 3,
    DOWNLOADING = 4,
    VERIFYING = 5,
    CONTACTING_HTS = 6,
    ERROR_STATUS = 7,
    DONE_STATUS = 8
}
