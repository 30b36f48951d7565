using UnityEngine;

public class UIHeartBar : MonoBehaviour
{
	public UISprite[] hearts;
	public string fullHeart = "icon_heart";
	public string halfHeart = "icon_heart_half";
	public string emptyHeart = "icon_heart_brown";

	private void Awake()
	{
		if (hearts == null || hearts.Length == 0)
		{
			hearts = GetComponentsInChildren<UISprite>(true);
		}
	}

	private void Update()
	{
		Player player = Player.instance;

		if (!player)
		{
			return;
		}

		for (int i = 0; i < hearts.Length; i++)
		{
			float health = player.health - i;
			hearts[i].gameObject.SetActive(i < player.maxHealth);
			hearts[i].spriteName = health >= 1 ? fullHeart : health >= 0.5f ? halfHeart : emptyHeart;
		}
	}
}
