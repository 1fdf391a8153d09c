/*
 * Localizes a UI Text: the text set in the scene is kept as a lookup key, replaced with its
 * translation at start, and looked up again whenever the language changes until the object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
	public class AutoTranslate : UnityEngine.MonoBehaviour
	{		
		[SerializeField]
		private Text cashedText = null;

		private string textKey;

		private void Start()
		{
			Text text = cashedText ?? GetComponent<Text>();
			textKey = text.text;
			text.text = LocalizationManager.Instance.Get(textKey);
			LocalizationManager.Instance.OnLangChanged += OnLangChanged;	
		}

		void OnDestroy()
		{
			LocalizationManager.Instance.OnLangChanged -= OnLangChanged;
		}

		private void OnLangChanged()
		{
			Text text = cashedText ?? GetComponent<Text>();
			text.text = LocalizationManager.Instance.Get(textKey);
		}

	}
}
