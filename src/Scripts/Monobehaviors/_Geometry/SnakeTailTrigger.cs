/*
 * Only stores a public SnakeBossTail reference and has no behaviour of its own.
 */
using UnityEngine;

public class SnakeTailTrigger : MonoBehaviour
{
    public SnakeBossTail tail;
}
