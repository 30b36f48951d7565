using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UnityLocalize : MonoBehaviour
{
	private Text text;
	public string key;

	void Start()
	{
		OnLocalize();
	}

	void OnEnable()
	{
		OnLocalize();
	}

	/// <summary>
	/// Runs on both Start and OnEnable. Once the key has been taken from the text, later calls keep
	/// using that key and not the translated text it was replaced with.
	/// </summary>
	void OnLocalize()
	{
		text = GetComponent<Text>();
		if (text)
		{
			// if there is no key specified, use the text as the key
			if (string.IsNullOrEmpty(key))
				key = text.text;
			// if we still don't have a key, there is no reason to continue
			if (!string.IsNullOrEmpty(key))
				text.text = Localization.Get(key);
		}
	}
}
