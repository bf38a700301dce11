/*
 * Stores the chosen controller type in PlayerPrefs and copies it into Values.ControllerType, which
 * GameScreen reads when a game starts. Start applies the stored choice, turns on its toggle, then
 * listens to the three toggles.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MimeMex
{
	public class SettingsScreen : MonoBehaviour
	{
		public ToggleGroup controllerTypeToggleGroup;

		public Toggle swipeToggle;
		public Toggle dpadToggle;
		public Toggle dimidiatedToggle;

		public static SettingsScreen instance = null;

		private ControllerType CurrentController
		{
			// The stored text is the enum member name the setter writes; with no saved entry the
			// default is Swipe.
			get{return (ControllerType)System.Enum.Parse(typeof(ControllerType), PlayerPrefs.GetString("ControllerType", "Swipe"));}
			set{
				Values.instance.ControllerType = value;
				PlayerPrefs.SetString("ControllerType", value.ToString());
			}
		}

		void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
			else
			{
				Destroy(gameObject);
			}
		}

		void Start()
		{
			ControllerType cont = CurrentController;
			Values.instance.ControllerType = cont;
			// Toggles are switched on before the listeners are added, so this initial state is not
			// written back to PlayerPrefs.
			if(cont == ControllerType.DPad)
			{
				dpadToggle.isOn = true;
			}
			else if(cont == ControllerType.Swipe)
			{
				swipeToggle.isOn = true;
			}
			else if(cont == ControllerType.Dimidiated)
			{
				dimidiatedToggle.isOn = true;
			}

			// Only the isOn true event writes, so the off event from the toggle being left changes
			// nothing.
			dpadToggle.onValueChanged.AddListener( (bool isOn) =>{
				if(isOn)
				{
					CurrentController = ControllerType.DPad;
				}
			});

			swipeToggle.onValueChanged.AddListener( (bool isOn) =>{
				if(isOn)
				{
					CurrentController = ControllerType.Swipe;
				}
			});

			dimidiatedToggle.onValueChanged.AddListener( (bool isOn) =>{
				if(isOn)
				{
					CurrentController = ControllerType.Dimidiated;
				}
			});
		}
	}
}
