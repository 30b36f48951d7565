/// <summary>
/// Adds nothing to SharingService; all behaviour comes from the base class.
/// </summary>
public class AndroidSharingService : SharingService {
}
