/*
 * Shows a mission briefing whose buttons depend on an optional open parameter, and forwards
 * options, level select and continue presses to callbacks.
 */
using UnityEngine;
using System;
using SmartLocalization;
using UnityEngine.UI;
using SimpleJSON;

public class MissionInfoDialog : BaseDialog {
	[SerializeField] private GameObject _buttonSelectLevel;
	[SerializeField] private GameObject _buttonOptions;
	[SerializeField] private GameObject _buttonContinue;
	[SerializeField] private GameObject _buttonOk;
	[SerializeField] private Text _message;

    public Action onOptionsPressed;
    public Action onSelectLevelPressed;
    public Action onContinuePressed;

    protected override void OnOpen(params object[] param)
	{
		// When param[0] is true, only the OK button shows. Otherwise select-level, options and
		// continue show. Without a parameter, the default is false.
		bool levelLoad = false;
		if (param.Length > 0)
		{
			// The first parameter must be a bool, or this cast throws.
			levelLoad = (bool)param[0];
		}

		_buttonSelectLevel.SetActive(!levelLoad);
		_buttonOptions.SetActive(!levelLoad);
		_buttonContinue.SetActive(!levelLoad);
		_buttonOk.SetActive(levelLoad);

		FillMessage();

        base.OnOpen(param);
	}

	public void FillMessage()
	{
		var level = ScenesManager.CurrentLevel;

		// Levels 1 to 3 have fixed texts. Any other level number takes the random branch.
		switch (level)
		{
			case 1:
				_message.text = LanguageManager.Instance.GetTextValue("MissionText1");
				break;
			case 2:
				_message.text = LanguageManager.Instance.GetTextValue("MissionText2");
				break;
			case 3:
				_message.text = LanguageManager.Instance.GetTextValue("MissionText3");
				break;

			default:                                
                // Range(4, 7) yields 4, 5 or 6, since the upper bound is excluded.
                int messageNumber = UnityEngine.Random.Range(4, 7);
                _message.text = LanguageManager.Instance.GetTextValue(string.Format("MissionText{0}", messageNumber));
				break;
		}
	}

	public void OptionsPressed()
	{
		if (onOptionsPressed != null) onOptionsPressed();

        Close();
	}

	public void SelectLevelPressed()
	{
		if (onSelectLevelPressed != null) onSelectLevelPressed();

        Close();
	}

	public void ContinuePressed()
	{
		if (onContinuePressed != null) onContinuePressed();

        Close();
	}

    /// <summary>
    /// Closing by other means counts as Continue, which resumes the game in DialogController.
    /// </summary>
    public override void CloseAction()
    {
        ContinuePressed();
    }
}
