using UnityEngine;
using UnityEngine.SceneManagement;

// The Unity player's part: load the first scene, step frames until Application.Quit or the frame limit, print the log.
static class Program
{
	static int Main(string[] args)
	{
		if (args.Length == 0 || !int.TryParse(args[0], out int frames)) frames = 600;
		StartScenes.Register();
		Headless.LoadScene("StartUp");
		Headless.Step(frames);
		PlayerPrefs.Save(); // the player writes the prefs on quitting
		foreach (string line in Headless.Log) System.Console.WriteLine(line);
		System.Console.WriteLine("Data: " + Application.persistentDataPath);
		System.Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name + " after " + Time.frameCount + " frames");
		return Headless.Exceptions.Count == 0 ? 0 : 1;
	}
}
