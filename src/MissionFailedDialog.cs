/*
 * Shows a failure message and the live energy count, and forwards select-level and retry presses
 * to callbacks set by the opener.
 */
using UnityEngine;
using System;
using SmartLocalization;
using UnityEngine.UI;
using SimpleJSON;

public class MissionFailedDialog : BaseDialog
{
    [SerializeField]
	private Text _lifeCount;
	[SerializeField]
	private Text _message;

    public Action onSelectLevelPressed;
	public Action onTryAgainPressed;
    private ILifeService _lifeService;
	
	private void Awake()
	{
		_lifeService = ServiceLocator.Get<ILifeService>();
	}

    protected override void OnOpen(params object[] param)
    {        
        // The message is picked when the dialog opens, before the base open logic runs.
        FillMessage();
        base.OnOpen(param);
    }

    public void SelectLevelPressed()
    {
        if (onSelectLevelPressed != null) onSelectLevelPressed();        

        // The callback runs before Close.
        Close();
    }

	public void TryAgainPressed()
	{
        if (onTryAgainPressed != null) onTryAgainPressed();

		SetLifeCount();
        Close();
	}

	private void SetLifeCount()
	{
		if (_lifeService.IsUnlimitedEnergy)
		{
			_lifeCount.text = "∞";
		}
		else
		{
			_lifeCount.text = _lifeService.GetCurrentEnergy().ToString();
		}
	}

	public void FillMessage()
	{
		var level = ScenesManager.CurrentLevel;
	    var settingsService = ServiceLocator.Get<ISettingsService>();
	    
		// The first failure ever shows FailText1 and clears the flag, so every later failure takes
		// the random branch.
		if (settingsService.Get<bool>("IsFirstFailShow", true))
		{
			_message.text = LanguageManager.Instance.GetTextValue(string.Format("FailText{0}", 1));
            settingsService.Set("IsFirstFailShow", false);
            return;
		}

        // Integer Range excludes the upper bound, so this picks FailText2 to FailText6.
        int messageNumber = UnityEngine.Random.Range(2, 7);
        _message.text = LanguageManager.Instance.GetTextValue(string.Format("FailText{0}", messageNumber));
		
	}

    /// <summary>
    /// Closing by other means counts as choosing level selection.
    /// </summary>
    public override void CloseAction()
    {
        SelectLevelPressed();
    }

    private void Update()
    {
        // Refreshing every frame keeps the count current, for example after lives are bought from
        // a store opened over this dialog.
        SetLifeCount();
    }
}
