using System;
using UnityEngine;

/// <summary>
/// A menu label that is not a button: its TextMesh shows the text T holds under its reference, in
/// the current language. The menu calls RedoLanguage on every Translator below it when the
/// language changes.
/// </summary>
[Serializable]
public class Translator : MonoBehaviour
{
	public T.TRef text;

	/// <summary>
	/// The label; the TextMesh on this object when left empty.
	/// </summary>
	public TextMesh textContainer;

	public void Start()
	{
		RedoLanguage();
	}

	public void RedoLanguage()
	{
		if (!textContainer)
		{
			textContainer = GetComponent<TextMesh>();
		}
		if (textContainer)
		{
			textContainer.text = T.get_ByRef(text);
		}
	}
}
