public class BeadInfo
{
	public bool active;
	public CollectibleType type;
}
