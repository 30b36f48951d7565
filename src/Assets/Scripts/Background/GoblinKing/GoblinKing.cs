using UnityEngine;

public class GoblinKing : MonoBehaviour
{
	public static GoblinKing instance;

	// dragons currently biting the king (Dragon caps it at 6)
	public int attackingDragons;

	void Awake()
	{
		instance = this;
	}
}
