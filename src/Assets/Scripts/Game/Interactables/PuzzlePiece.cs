/*
 * A puzzle-piece pickup whose sprite is loaded from an asset bundle by piece number. A piece
 * already in the save is shown as a dark translucent sprite, and its component is disabled so it
 * cannot be collected again. An uncollected piece can start in the animator state named by
 * initialState. Collecting it awards the first-piece achievement and popup, awards the backtrack
 * achievement for listed IDs, and records the piece.
 */
using UnityEngine;
using System.Collections.Generic;
using Epic2AssetBundleManager;

public class PuzzlePiece : Collectible
{
    public SpriteRenderer puzzleRenderer;
    public PuzzlePieceID id;
    /// <summary>
    /// This maps each ID to its sprite number, 1 to 14. From level 3 on, x2 comes before x1. An ID
    /// missing from this table would make the lookup in Awake throw.
    /// </summary>
    public static readonly Dictionary<PuzzlePieceID, int> pieceNumbers = new Dictionary<PuzzlePieceID, int>()
    {
        {
            PuzzlePieceID.Level1x1,
            1
        },
        {
            PuzzlePieceID.Level1x2,
            2
        },
        {
            PuzzlePieceID.Level2x1,
            3
        },
        {
            PuzzlePieceID.Level2x2,
            4
        },
        {
            PuzzlePieceID.Level3x2,
            5
        },
        {
            PuzzlePieceID.Level3x1,
            6
        },
        {
            PuzzlePieceID.Level4x2,
            7
        },
        {
            PuzzlePieceID.Level4x1,
            8
        },
        {
            PuzzlePieceID.Level5x2,
            9
        },
        {
            PuzzlePieceID.Level5x1,
            10
        },
        {
            PuzzlePieceID.Level6x2,
            11
        },
        {
            PuzzlePieceID.Level6x1,
            12
        },
        {
            PuzzlePieceID.Level7x2,
            13
        },
        {
            PuzzlePieceID.Level7x1,
            14
        }
    };
    public string initialState;

    protected override void Awake()
    {
        base.Awake();
        // For example, Level2x1 loads "Art/puzzlepiece_3".
        this.puzzleRenderer.sprite = AssetBundleManager.Load<Sprite>("Art/puzzlepiece_" + PuzzlePiece.pieceNumbers[this.id]);
        if (SaveGameManager.instance.saveData.collectedPuzzlePieces.Contains(this.id))
        {
            this._animator.enabled = false;
            this.puzzleRenderer.material.color = new Color(0f, 0f, 0f, 0.5f);
            this.puzzleRenderer.gameObject.SetActive(true);
            this.Show();
            // Disabling the component blocks the enabled checks in the trigger handlers.
            this.enabled = false;
        }
    }

    protected override void Start()
    {
        base.Start();
        // Collected pieces have their animator disabled, so they keep their dimmed look instead of
        // playing initialState.
        if (!string.IsNullOrEmpty(this.initialState) && this._animator.enabled)
        {
            this._animator.Play(this.initialState);
        }
    }

    public override void OnCollectFinished()
    {
        base.OnCollectFinished();
        // The count is read before CollectPuzzlePiece, so only the first piece earns the
        // achievement and popup.
        if(SaveGameManager.instance.saveData.collectedPuzzlePieces.Count == 0)
        {
            AchievementService.instance.EarnAchievement(GameAchievement.FirstPuzzlePiece, false);
            if (GameScreen.instance.firstPuzzlePopup)
            {
                GameScreen.instance.firstPuzzlePopup.Show();
            }
        }
        // IDs in Constants.backTrackPuzzlePieces also earn the backtrack achievement.
        if (Constants.backTrackPuzzlePieces.Contains(this.id))
        {
            AchievementService.instance.EarnAchievement(GameAchievement.BacktrackForItem, false);
        }
        SaveGameManager.instance.CollectPuzzlePiece(this.id);
    }

    public void Show()
    {
        this.puzzleRenderer.enabled = true;
    }

    public void Hide()
    {
        this.puzzleRenderer.enabled = false;
    }
}
