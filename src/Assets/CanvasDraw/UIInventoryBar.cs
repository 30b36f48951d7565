using System;
using UnityEngine;

public class UIInventoryBar : MonoBehaviour
{
	public GameObject[] items = new GameObject[0];

	public void RefreshButtons()
	{
		foreach (GameObject item in items)
		{
			DrawingType type = (DrawingType)Enum.Parse(typeof(DrawingType), item.name);
			item.SetActive(DLCManager.instance.collectedPencils.Contains(type));
		}
	}

	public void ItemPressed()
	{
		SaveGameManager.instance.saveData.selectedTool = (ToolType)Enum.Parse(typeof(ToolType), UIButton.current.name);
		DrawingManager.instance.EquipSelections();
	}
}
