/// <summary>
/// Reports whether the app is running on Windows Phone, and always answers false.
/// </summary>
public static class WindowsUtils
{
	public static bool IsWindowsPhone()
	{
		return false;
	}
}
