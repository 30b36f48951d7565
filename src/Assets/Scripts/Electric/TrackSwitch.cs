using UnityEngine;

// Sits on a junction TrackPiece: false sends carts straight on, true down the branch.
public class TrackSwitch : MonoBehaviour
{
	public bool switchPosition;
}
