using UnityEngine;

public class UILineButton : MonoBehaviour
{
	public void OnClick()
	{
		UICanvasDraw.instance.selectLine(this);
		GetComponent<TweenScale>().enabled = true;
	}
}
