/*
 * A speech balloon for text. SetText measures the text's preferred width and height using the
 * field's current generation settings, then resizes the text rect to fit before assigning the
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MessageBalloon : Balloon
{
	public Text TextField;

	public void SetText(string text)
	{
		TextGenerator generator = new TextGenerator ();
		TextGenerationSettings settings = TextField.GetGenerationSettings(TextField.rectTransform.rect.size);

		float width = generator.GetPreferredWidth (text, settings);
		float height = generator.GetPreferredHeight (text, settings);

		TextField.rectTransform.sizeDelta = new Vector2 (width, height);
		TextField.text = text;
	}
}
