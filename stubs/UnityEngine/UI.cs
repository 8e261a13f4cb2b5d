// Stand-in for Unity's UI package: the fields of Image, Text, Button and InputField that the scripts and the host use.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public float fillAmount = 1f;
	}

	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}

	public class InputField : Behaviour
	{
		public string text = string.Empty;
	}
}
