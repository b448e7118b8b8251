using UnityEngine;

namespace MenuGeneric
{
	/// <summary>
	/// A clickable menu entry. While enabled, a click reports the press to the screens above it
	/// (OnButtonPress) and to the chapter's manager; an option box also toggles and reports the
	/// change, unless it is locked. Hovering sends OnButtonStartHover and OnButtonStopHover
	/// up to the screens above it, with the item.
	/// </summary>
	public class MenuItem : MonoBehaviour
	{
		public bool optionBox;
		public bool optionOn;
		public bool optionLocked;

		/// <summary>
		/// Shown while the option is on.
		/// </summary>
		[SerializeField] private GameObject checkMark;

		void Start()
		{
			if (checkMark != null) checkMark.SetActive(optionOn);
		}

		void OnMouseDown()
		{
			if (!enabled) return;
			gameObject.SendMessageUpwards("OnButtonPress", gameObject, SendMessageOptions.DontRequireReceiver);
			if (GameManager.instance != null)
			{
				GameManager.instance.ButtonPress(gameObject);
			}
			if (optionBox && !optionLocked)
			{
				optionOn = !optionOn;
				if (checkMark != null) checkMark.SetActive(optionOn);
				if (GameManager.instance != null)
				{
					GameManager.instance.OptionChanged(Label(), optionOn);
				}
			}
		}

		void OnMouseEnter()
		{
			if (enabled) SendMessageUpwards("OnButtonStartHover", gameObject, SendMessageOptions.DontRequireReceiver);
		}

		void OnMouseExit()
		{
			if (enabled) SendMessageUpwards("OnButtonStopHover", gameObject, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// The option's label is the text the player reads on it.
		/// </summary>
		private string Label()
		{
			TextMesh text = GetComponent<TextMesh>();
			return text != null ? text.text : name;
		}
	}
}
