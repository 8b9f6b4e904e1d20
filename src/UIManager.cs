using UnityEngine;

public class UIManager : MonoBehaviour
{
	private void Awake()
	{
		FBManager.Init();
		// On WebGL the Facebook login starts automatically at scene load.
		if (Application.platform == RuntimePlatform.WebGLPlayer)
		{
			FBManager.Login(null);
		}
	}

	private void Start()
	{
		// Minus one is Unity's SleepTimeout.NeverSleep, so the screen stays on while this runs.
		Screen.sleepTimeout = -1;
		if (ScenesManager.GetSceneArgument<bool>("goToLevels"))
		{
			ShowMissionsList();
		}
	}

	private void Update()
	{
		// Follows only landscape device turns; portrait and flat orientations leave the screen as
		// it is.
		if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
		else if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		HandleBackButton();
	}

	public void Exit()
	{
		Application.Quit();
	}

	public void OpenFacebookUrl()
	{
		string url = "fb://www.facebook.com/examplestudio";
		string url2 = "https://www.facebook.com/examplestudio";
		// timeSinceLevelLoad stays the same within one frame, so this difference is always 0 and
		// the web link is always opened too.
		float num = Time.timeSinceLevelLoad;
		Application.OpenURL(url);
		if (Time.timeSinceLevelLoad - num <= 1f)
		{
			Application.OpenURL(url2);
		}
	}

	public void ShowMissionsList()
	{
		GameObject gameObject = GameObject.Find("ButtonStart");
		if ((bool)gameObject)
		{
			// Expects at least two UIPlayTween components on ButtonStart; fewer throws.
			UIPlayTween[] components = gameObject.GetComponents<UIPlayTween>();
			components[0].Play(true);
			components[1].Play(true);
		}
	}

	private void HandleBackButton()
	{
		// Escape is the Android back key; only the topmost dialog closes per press.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			IDialogService dialogService = ServiceLocator.Get<IDialogService>();
			if (dialogService.HasOpenedDialogs())
			{
				dialogService.GetLastDialog().CloseAction();
			}
		}
	}

	private void OnGUI()
	{
	}
}
