/*
 * Holds inspector-set game settings behind read-only properties and exposes the first instance
 * through a static field; later duplicates destroy their GameObject. The player's name is kept in
 * PlayerPrefs, and the controller type is set at runtime. Start builds gamma-corrected copies of
 * the colours and loads the name list.
 */
using UnityEngine;

namespace MimeMex
{
	public class Values : MonoBehaviour 
	{
		public static Values instance = null;

		public bool debugEnabled;

		[SerializeField]
		private int areaSize, baseSize;

		[SerializeField]
		private Color borderColor;

		[SerializeField]
		private float gridSize;

		[SerializeField]
		private int minSpawnDist;

		[SerializeField]
		private float playerSpeed;

		[SerializeField]
		private int maxPlayerSize;

		[SerializeField]
		private float minimumCameraSize, maximumCameraSize;
		[SerializeField]
		private float[] cameraResizeValues;

		[SerializeField]
		private float zoomSpeed;

		

		[SerializeField]
		private Transform playerPrefab;

		[SerializeField]
		private Transform aiPrefab;

		[SerializeField]
		private Transform emptyUnitPrefab;

		private ControllerType controllerType;

		public Camera TestCamera;
		public Color[] colors;

		[HideInInspector]
		public Color[] colors_var;

		public string[] names;

		[HideInInspector]
		public int playerId = -1;

		void Awake()
		{
			if (instance == null)
			{
				instance = this;
				GamePhoDebug.enabled = debugEnabled;
			}
			else
			{
				// A duplicate is destroyed and leaves the debug flag as the instance set it.
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// Rounds down to an even number: 25 gives 24, and 24 stays 24.
		/// </summary>
		public int AreaSize {get {return areaSize - (areaSize % 2);}}

		public Color BorderColor { get { return borderColor; } }

		public int BaseSize { get { return baseSize; } }

		public float GridSize { get { return gridSize; } }

		public int MinSpawnDist { get { return minSpawnDist; } }

		public float PlayerSpeed { get { return playerSpeed; } }

		public int MaxPlayerSize { get { return maxPlayerSize; } }

		[HideInInspector]
		public string PlayerName { get{ return PlayerPrefs.GetString("PlayerName", "landix.io"); } set { PlayerPrefs.SetString("PlayerName", value); } }

		public float MinimumCameraSize { get { return minimumCameraSize; } }

		public float MaximumCameraSize { get { return maximumCameraSize; } }

		public float[] CameraResizeValues { get { return cameraResizeValues; } }

		public float ZoomSpeed { get { return zoomSpeed; } }

		public Transform PlayerPrefab { get { return playerPrefab; } }

		public Transform AiPrefab { get { return aiPrefab; } }

		public Transform EmptyUnitPrefab { get { return emptyUnitPrefab; } }

		public ControllerType ControllerType
		{
			get{return controllerType;}
			set{controllerType = value;}
		}

		void Start()  {
			colors_var = new Color[colors.Length];

			for (int i = 0; i < colors.Length; i++)
			{
				colors_var[i] = colors[i];
				colors_var[i] = colors_var[i].gamma;

				// Because it sits inside the loop, ReadNames runs once per colour, and names is
				// loaded only when colors has at least one entry.
				ReadNames ();
			}

		}

		void ReadNames()
		{
			TextAsset data = Resources.Load ("name-list") as TextAsset;
			// Each line of the name-list text resource becomes one entry.
			names = data.text.Split ('\n');
		}
	}
}
