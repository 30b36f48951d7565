/// <summary>
/// Adds nothing to FileService, so it keeps the PlayerPrefs-based base behaviour.
/// </summary>
public class AndroidFileService : FileService {
}
