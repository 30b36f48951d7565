/*
 * Plays a one-time intro cutscene and records it as done. Unless debug is set, it first waits for
 * the save manager and deletes itself if the intro key is already in the completed puzzles.
 * Otherwise it waits for the player, drops the player from a height by hand under a camera
 * cinematic, and walks the player through a timed series of moves while the camera pans to the
 * snatched pencils. At the end it gives control back, stores the player's position as the spawn
 * point in both the DLC manager and the save data, then adds the key and saves.
 */
using System.Collections;
using UnityEngine;

public class DLCIntroController : MonoBehaviour
{
    /// <summary>
    /// Key written to completedPuzzles when the cutscene ends and checked at start to skip it on
    /// later loads.
    /// </summary>
    private const string puzzleKey = "DLCIntro";

    public GameObject puzzleDropper, pencilCutscene;
    public Transform firstSnatchedPencil, lastSnatchedPencil;

    /// <summary>
    /// When true the save check is skipped, so the cutscene plays even if the key is already
    /// recorded; the key is still added and saved at the end.
    /// </summary>
    public bool debug;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so each yield spreads the sequence over
    /// frames and timed waits.
    /// </summary>
    public IEnumerator Start()
    {
        if (!debug)
        {
            while (SaveGameManager.instance == null)
            {
                yield return null;
            }
            yield return null;

            if (SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(puzzleKey))
            {
                // DestroyImmediate removes the object this frame, and yield break ends the
                // coroutine before any of the cutscene runs.
                DestroyImmediate(gameObject);
                yield break;
            }
        }

        // Wait until the player exists.
        while (!Player.instance || !Player.instance.stickman)
        {
            yield return null;
        }

        // The player starts 30 units up with a kinematic rigidbody, so physics does not move it
        // and the loop below lowers it by hand.
        Player.instance.transform.position = Vector3.up * 30;
        Player.instance.DisableMovement();
        Player.instance.rigidbody.isKinematic = true;

        MainCamera.instance.StartCinematic(transform, 0, true);

        // Drop the puzzle pencil box.
        puzzleDropper.SetActive(true);

        yield return new WaitForSeconds(2);

        // Each frame adds gravity times deltaTime, a constant speed with no acceleration; with
        // Unity's default gravity of -9.81 the 25.5 unit drop from 30 to 4.5 takes about 2.6
        // seconds.
        while (Player.instance.transform.position.y > 4.5f)
        {
            Player.instance.transform.position += Physics.gravity * Time.deltaTime;
            yield return null;
        }
        Player.instance.rigidbody.isKinematic = false;

        pencilCutscene.SetActive(true);
        MainCamera.instance.SetZoom(0.1f);

        yield return new WaitForSeconds(0.5f);

        // Each relative target is taken from the player's position at the moment of the call, so a
        // walk that has not finished within its wait shifts every later relative target.
        Player.instance.WalkToPoint(Player.instance.transform.position + Vector3.left * 2);

        yield return new WaitForSeconds(1f);

        Player.instance.WalkToPoint(Player.instance.transform.position + Vector3.down * 2);

        yield return new WaitForSeconds(0.5f);

        Player.instance.WalkToPoint(Player.instance.transform.position + Vector3.up * 4);

        yield return new WaitForSeconds(1f);

        Player.instance.WalkToPoint(Player.instance.transform.position + Vector3.right * 4);

        yield return new WaitForSeconds(1f);

        Player.instance.WalkToPoint(Player.instance.transform.position + Vector3.left * 8);

        yield return new WaitForSeconds(2f);

        MainCamera.instance.UpdateCinematic(firstSnatchedPencil.position + Vector3.right * 0.5f, 0.85f);

        yield return new WaitForSeconds(1f);

        Player.instance.WalkToPoint(Player.instance.transform.position + Vector3.right * 10);

        yield return new WaitForSeconds(1f);

        MainCamera.instance.UpdateCinematic(Vector3.zero, 0.01f);

        yield return new WaitForSeconds(1.0f);

        // Keeps the player's current height and walks to x 0, z 0.
        var position = new Vector3(0.0f, Player.instance.transform.position.y, 0.0f);
        Player.instance.WalkToPoint(position);

        yield return new WaitForSeconds(1.5f);

        Player.instance.WalkToPoint(new Vector3(-5, Player.instance.transform.position.y, 5));

        yield return new WaitForSeconds(1.5f);

        MainCamera.instance.UpdateCinematic(lastSnatchedPencil.position + new Vector3(1, 2, 0), 0.7f);

        yield return new WaitForSeconds(1.25f);

        // Target is one unit to -x and one unit to +z of the last snatched pencil, at the player's
        // current height.
        Player.instance.WalkToPoint(new Vector3(lastSnatchedPencil.position.x - 1,
            Player.instance.transform.position.y, lastSnatchedPencil.position.z + 1));

        yield return new WaitForSeconds(0.75f);

        MainCamera.instance.UpdateCinematic(Player.instance.transform.position, 0);

        yield return new WaitForSeconds(1);

        Player.instance.EnableMovement();
        MainCamera.instance.EndCinematic(true);
        // The spawn is written to both the manager and the save data, and the key is added before
        // SaveGameData so one save stores both.
        DLCManager.instance.lastSpawn = Player.instance.transform.position;
        SaveGameManager.instance.drawnBelowData.lastSpawn = Player.instance.transform.position.ToVector3Data();
        SaveGameManager.instance.drawnBelowData.completedPuzzles.Add(puzzleKey);
        SaveGameManager.instance.SaveGameData();

    }
}
