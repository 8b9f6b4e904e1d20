/*
 * Menu scene controller: sets up the FB manager and logs in on WebGL, keeps the screen awake,
 * follows landscape device orientation, opens the missions list when the scene argument asks for
 * it, and closes the newest dialog on Escape.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
	private void Awake()
	{
		FBManager.Init();
		if (Application.platform == RuntimePlatform.WebGLPlayer)
		{
			FBManager.Login(null);
		}
	}

	private void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (ScenesManager.GetSceneArgument<bool>("goToLevels"))
		{
			ShowMissionsList();
		}
	}

	private void Update()
	{
		// Other orientations, such as portrait or face up, leave the screen orientation unchanged.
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
		string appUrl = "fb://www.facebook.com/examplestudio";
		string webUrl = "https://www.facebook.com/examplestudio";
		float openTime = Time.timeSinceLevelLoad;
		// The app link is tried first, and the web address is opened too when the level time
		// measured after that call is within 1 s of the start.
		Application.OpenURL(appUrl);
		if (Time.timeSinceLevelLoad - openTime <= 1f)
		{
			Application.OpenURL(webUrl);
		}
	}

	public void ShowMissionsList()
	{
		GameObject buttonStart = GameObject.Find("ButtonStart");
		if (buttonStart)
		{
			// ButtonStart is expected to carry at least two UIPlayTween components, both played
			// forward.
			UIPlayTween[] components = buttonStart.GetComponents<UIPlayTween>();
			components[0].Play(true);
			components[1].Play(true);
		}
	}

	private void HandleBackButton()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			IDialogService dialogService = ServiceLocator.Get<IDialogService>();
			// Escape does nothing when no dialog is open.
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
