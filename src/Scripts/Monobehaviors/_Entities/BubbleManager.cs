/*
 * Spawns short-lived SwampBubble objects at random positions, one after each wait. It reuses
 * bubbles that are inactive in the pool before instantiating new ones. Positions come either from
 * the positions array or from child transforms, and the children are destroyed after being read. A
 * point that Liquids does not report as water is dropped for good, and the wait is stretched by
 * the ratio of original points to remaining ones. When no points are left, the object deactivates
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleManager : MonoBehaviour
{
    /// <summary>
    /// Every bubble ever created; any that is inactive in the hierarchy counts as free, since
    /// SwampBubble switches itself off after its lifetime.
    /// </summary>
    List<SwampBubble> _michaelBubles = new List<SwampBubble>();

    public bool getPositionsFromTransforms;
    public Vector3[] positions;
    List<Vector3> _listPositions;
    public SwampBubble bubblePrefab;

    float _availablePointTotal;
    /// <summary>
    /// Original point count divided by remaining count, and 1 while all remain. With 10 points and
    /// 4 dropped it becomes 10/6 ≈ 1.67.
    /// </summary>
    float _pointScarcityMultiplier = 1;
    /// <summary>
    /// The wait is (1 / spawnFactor) × scarcity; spawnFactor 2 with every point valid waits 0.5 s.
    /// </summary>
    public float spawnFactor = 1;

    private void Start()
    {
        if (getPositionsFromTransforms)
        {
            _listPositions = new List<Vector3>();
            // Child transforms only mark spawn points; their world positions are kept and the
            // objects destroyed.
            foreach (Transform child in transform)
            {
                _listPositions.Add(child.position);
                Destroy(child.gameObject);
            }
            positions = _listPositions.ToArray();
            _availablePointTotal = positions.Length;
        }
        else
        {
            // A copy, so removing points never alters the positions array.
            _listPositions = new List<Vector3>(positions);
            _availablePointTotal = positions.Length;
        }

        StartCoroutine(SpawnBubbles());
    }

    public IEnumerator SpawnBubbles()
    {
        while (_listPositions.Count > 0)
        {
            yield return new WaitForSeconds((1f / spawnFactor) * _pointScarcityMultiplier);

            SwampBubble bubble = null;

            for (int i = 0; i < _michaelBubles.Count; i++)
            {
                if (!_michaelBubles[i].gameObject.activeInHierarchy)
                {
                    bubble = _michaelBubles[i];
                    break;
                }
            }

            // create new bubble
            if (!bubble)
            {
                bubble = Instantiate(bubblePrefab);
                _michaelBubles.Add(bubble);
            }

            // move bubble
            int index = Random.Range(0, _listPositions.Count);

            // Points are never restored, so a point that is not water when checked is gone for the
            // rest of the run.
            while (_listPositions.Count > 0 && !Liquids.instance.IsWater(_listPositions[index], 0.3f))
            {
                _listPositions.RemoveAt(index);
                index = Random.Range(0, _listPositions.Count);
                if (_listPositions.Count <= 0)
                {
                    // The placement check below is then skipped for this pass.
                    gameObject.SetActive(false);
                    break;
                }
                _pointScarcityMultiplier = _availablePointTotal / _listPositions.Count;
            }
            if (_listPositions.Count > 0)
            {
                // Reactivating a pooled bubble runs its OnEnable, which restarts its lifetime
                // timer.
                bubble.transform.position = _listPositions[index];
                bubble.gameObject.SetActive(true);
            }
        }
        gameObject.SetActive(false);
    }
}
