/*
 * Warps points from an original rectangle into the quadrilateral formed by four corner transforms.
 * Awake records the starting corners as the reference frame, Update recomputes the edge lengths
 * whenever a corner moves, and Distort maps a point through the current corners.
 */
using UnityEngine;

public class Distortion : MonoBehaviour
{
	public bool changed = true;
    public bool needDistort = true;

	public Transform TL;
	public Transform TR;
	public Transform BL;
	public Transform BR;
	public Vector3 TLold, TRold, BLold, BRold;
	public float topWidth;
	public float bottomWidth;
	public float leftHeight;
	public float rightHeight;
	public bool actionTrigger;
	public bool actionEndTrigger;

	//Original frame x and width for reference
	public float oTLX, oBLY, oWidth, oHeight;
	
	void Awake()
	{
		TLold = TL.localPosition;
		TRold = TR.localPosition;
		BLold = BL.localPosition;
		BRold = BR.localPosition;

		// The reference frame is fixed here; oWidth and oHeight must be nonzero, or Distort
		// divides by zero.
		oTLX = TLold.x;
		oBLY = BLold.y;
		topWidth = TR.localPosition.x - TL.localPosition.x;
		bottomWidth = BR.localPosition.x - BL.localPosition.x;
		leftHeight = TL.localPosition.y - BL.localPosition.y;
		rightHeight = TR.localPosition.y - BR.localPosition.y;
		oWidth = topWidth;
		oHeight = leftHeight;

		animator = GetComponent<Animator>();
	}

	bool _wasTriggerActive;

	public Animator animator;

    void Update()
    {
		if (TL != null)
			changed = TL.localPosition != TLold || TR.localPosition != TRold || BL.localPosition != BLold || BR.localPosition != BRold;
		TLold = TL.localPosition;
		TRold = TR.localPosition;
		BLold = BL.localPosition;
		BRold = BR.localPosition;
		if (changed)
        {
            // needDistort is only set here; nothing in this class clears it.
            needDistort = true;
			topWidth = TR.localPosition.x - TL.localPosition.x;
			bottomWidth = BR.localPosition.x - BL.localPosition.x;
			leftHeight = TL.localPosition.y - BL.localPosition.y;
			rightHeight = TR.localPosition.y - BR.localPosition.y;
		}
	}

	public Vector3 Distort(Vector3 point)
	{
		// t is the point's 0..1 position in the original frame; x blends the bottom and top edges
		// by t.y, and y blends the left and right edges by t.x. For example, in a unit frame with
		// TR moved to (2,1), topWidth is 2, and (0.5,0.5) maps to (0.5·0.5 + 0.5·1, 0.5) = (0.75,
		// 0.5).
		var t = new Vector3((point.x - oTLX) / oWidth, (point.y - oBLY) / oHeight);
		point.x = (1f - t.y) * (bottomWidth * t.x + BL.localPosition.x) + t.y * (topWidth * t.x + TL.localPosition.x);
		point.y = (1f - t.x) * (leftHeight * t.y + BL.localPosition.y) + t.x * (rightHeight * t.y + BR.localPosition.y);
		return point;
	}

    public void Distort(ref Vector3 point)
    {
        var t = new Vector3((point.x - oTLX) / oWidth, (point.y - oBLY) / oHeight);
        point.x = (1f - t.y) * (bottomWidth * t.x + BL.localPosition.x) +
                  t.y * (topWidth * t.x + TL.localPosition.x);
        point.y = (1f - t.x) * (leftHeight * t.y + BL.localPosition.y) + t.x * (rightHeight * t.y + BR.localPosition.y);
    }

    public void InteractAction()
    {
        // Only raises a flag; this class never clears it.
        actionTrigger = true;
	}

	public void EndAction()
    {
		actionEndTrigger = true;
	}
}
