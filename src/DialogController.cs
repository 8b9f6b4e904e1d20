/*
 * Opens the in-level dialogs through the dialog service and wires their buttons back to its own
 * handlers. Pauses the game when it shows mission info or success. Unpauses before loading scenes.
 * Charges one energy from the life service for a retry or the next level.
 */
using UnityEngine;
using System.Collections;
using Data;
using Services;

public class DialogController : MonoBehaviour
{
	private ILifeService _lifeService;

	void Awake()
	{
	    _lifeService = ServiceLocator.Get<ILifeService>();;
	}

    public void ShowMissionInfoDialog()
    {
        // The game stays paused until Continue starts ResumeGame or a scene-loading handler
        // unpauses it.
        GameManager.Instance.PauseGame(true);
        var dialog = ServiceLocator.Get<IDialogService>().Open<MissionInfoDialog>(false);
		dialog.onContinuePressed = () => { StartCoroutine(ResumeGame()); };
		dialog.onOptionsPressed = ShowOptionsInGameDialog;
		dialog.onSelectLevelPressed = ShowMissionList;
    }

	private IEnumerator ResumeGame()
	{
		// Waits in real seconds so the delay passes even while the game is paused.
		yield return CoroutineUtil.WaitForRealSeconds(0.9f);

		GameManager.Instance.PauseGame(false);
	}

    public void ShowOptionsInGameDialog()
    {
        // The close callback resumes play after in-game options, which ShowOptionsDialog does not
        // do.
        ServiceLocator.Get<IDialogService>().Open<OptionsDialog>(false, () => { StartCoroutine(ResumeGame()); });
    }

	public void ShowOptionsDialog()
    {
        ServiceLocator.Get<IDialogService>().Open<OptionsDialog>(false);
    }

    public void ShowMissionFailedDialog()
    {
        var dialog = ServiceLocator.Get<IDialogService>().Open<MissionFailedDialog>(false);
        dialog.onTryAgainPressed = TryAgain;
        dialog.onSelectLevelPressed = ShowMissionList;
    }

    public void ShowMissionSucceedDialog(int starsCount, int score, int levelNumber)
    {
        GameManager.Instance.PauseGame(true);
        var dialog = ServiceLocator.Get<IDialogService>().Open<MissionSucceedDialog>(false);

        dialog.SetResult(starsCount, score, levelNumber);
        dialog.onMenuPressed = ShowMainMenu;
        dialog.onNextLevelPressed = LoadNextLevel;
    }

	public void ShowMissionList()
	{
        GameManager.Instance.PauseGame(false);
        ScenesManager.LoadMainMenu(true);
	}

	public void ShowMainMenu()
	{
        GameManager.Instance.PauseGame(false);
        ScenesManager.LoadMainMenu(false);
	}

	public void LoadNextLevel()
	{
		// Energy is taken here without checking the current amount, unlike TryAgain.
		_lifeService.TakeEnergy(1);
        GameManager.Instance.PauseGame(false);
        ScenesManager.LoadLevel(ScenesManager.CurrentLevel + 1);
	}

	public void TryAgain()
	{
		// A retry is allowed with at least one energy, with unlimited energy, or in editor mode.
		// Editor mode retries cost nothing.
		if (_lifeService.GetCurrentEnergy() > 0 || _lifeService.IsUnlimitedEnergy || GameManager.IsEditorMode)
		{
			if (!GameManager.IsEditorMode)
			{
				_lifeService.TakeEnergy(1);
			}
			GameManager.Instance.PauseGame(false);
			ScenesManager.LoadLevel(ScenesManager.CurrentLevel);
		}
		else
		{
            // With no energy, offers the store: the complete action opens the Lives tab and
            // unpauses the game when the store closes.
            ShowCommonMessage("DontHaveLives", "BUY", ItemIcon.LifeIcon, ()=> 
		        {
                    var storeDialog = ServiceLocator.Get<IDialogService>().Open<StoreDialog>(false, ()=> { GameManager.Instance.PauseGame(false); });
                    storeDialog.SetCategory((int) ShopItemCategory.Lives);
		        });
		}
	}

    /// <summary>
    /// Both callbacks are optional and are stored on the dialog as given, even when null.
    /// </summary>
    public void ShowCommonMessage(string messageLocalKey, string actionLocalKey, ItemIcon itemIcon, System.Action onCompleteAction = null, System.Action onCloseAction = null)
    { 
        var dialog = ServiceLocator.Get<IDialogService>().Open<CommonDialog>(false);

		dialog.SetText(messageLocalKey, actionLocalKey);
		dialog.ShowIcon(itemIcon);

		dialog.onCompleteAction = onCompleteAction;
		dialog.onCloseAction = onCloseAction;
	}

	public void ShowStore(int category)
	{
		var dialog = ServiceLocator.Get<IDialogService>().Open<StoreDialog>(false);
		dialog.SetCategory(category);
	}

   public void ShowStoreGemsCategory()
	{
		ShowStore((int) ShopItemCategory.Gems);
	}

	public void ShowStoreLifeCategory()
	{
		ShowStore((int) ShopItemCategory.Lives);
	}

    public void ShowStoreHintsCategory()
	{
		ShowStore((int) ShopItemCategory.Hints);
	}
}
