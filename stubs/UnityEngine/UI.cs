// Stand-in for Unity UI's Text and InputField (UnityEngine.UI): text holders, nothing drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Selectable : MonoBehaviour
	{
		public void Select()
		{
		}
	}

	public class InputField : Selectable
	{
		private string value = string.Empty;
		public int characterLimit;

		public string text
		{
			get { return value; }
			set
			{
				this.value = value ?? string.Empty;
				if (characterLimit > 0 && this.value.Length > characterLimit) this.value = this.value.Substring(0, characterLimit);
			}
		}

		public void ActivateInputField()
		{
		}
	}
}
