/*
 * Sends every level load through the LoadingScreen scene and leaves the target name in levelName
 * for that scene to read.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneLoader
{
    public static string levelName = String.Empty;

    public static bool Load(string level) {
        // Restores normal speed even if time was paused or slowed.
        Time.timeScale = 1;
        levelName = level;
        SceneManager.LoadScene("LoadingScreen");
        return SceneManager.GetActiveScene().name == "LoadingScreen";
    }

    public static void Reload() {
        Load(SceneManager.GetActiveScene().name);
    }
}
