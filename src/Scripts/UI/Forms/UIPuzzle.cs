using System.Collections.Generic;
using UnityEngine;

public class UIPuzzle : UIDropDown
{
	public static UIPuzzle instance;

	public UISprite[] pieces = new UISprite[0];
	public UILabel countLabel;

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	public override void Show()
	{
		List<PuzzlePieceID> collected = SaveGameManager.instance.saveData.collectedPuzzlePieces;

		foreach (KeyValuePair<PuzzlePieceID, int> piece in PuzzlePiece.pieceNumbers)
		{
			if (piece.Value <= pieces.Length)
			{
				pieces[piece.Value - 1].gameObject.SetActive(collected.Contains(piece.Key));
			}
		}

		if (countLabel)
		{
			countLabel.text = collected.Count + "/" + PuzzlePiece.pieceNumbers.Count;
		}

		base.Show();
	}

	private void OnDestroy()
	{
		instance = null;
	}
}
