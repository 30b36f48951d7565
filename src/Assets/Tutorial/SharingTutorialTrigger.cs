/*
 * Shows the sharing tutorial once. The trigger removes itself at Start if sharing was already
 * explained. Otherwise, on first contact with a living player, it shows the pickaxe share
 * explanation and destroys itself.
 */
using UnityEngine;

public class SharingTutorialTrigger : MonoBehaviour {
	
	public void Start()
	{
		if (SaveGameManager.instance.saveData.sharingExplained)
			Destroy(gameObject);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && !Player.instance.isDead)
		{
			GameScreen.instance.ShowShareExplaination(DrawingType.Pickaxe, SaveGameManager.instance.saveData.selectedPickaxe);
			Destroy(gameObject);
		}
	}
}
