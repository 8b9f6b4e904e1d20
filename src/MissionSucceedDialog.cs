/*
 * Shows stars and score for a finished level, posts the result through FBManager on share, and
 * routes menu and next-level presses to callbacks.
 */
using UnityEngine;
using System;
using SmartLocalization;
using UnityEngine.UI;
using SimpleJSON;
using System.Linq;
using Data;
using Services;
using DG.Tweening;

public class MissionSucceedDialog : BaseDialog
{
    [SerializeField]
    private GameObject[] _starts;
    [SerializeField]
    private Text _score;
    [SerializeField]
    private Text _shareText;

    public Action onMenuPressed;
    public Action onSharePressed;
    public Action onNextLevelPressed;

	/// <summary>
	/// Kept so that SharePressed can look up this level's stored info.
	/// </summary>
	private int _levelNumber;

    public void SetResult(int rate, int score, int levelNumber)
    {
		_levelNumber = levelNumber;
        SetRating(rate);
        SetScore(score);
    }

    /// <summary>
    /// Turns on the first rate stars: rate 2 activates elements 0 and 1. It never turns stars off,
    /// and rate must not exceed the array length.
    /// </summary>
    public void SetRating(int rate)
    {
        for (int i = 1; i <= rate; i++)
        {
            _starts[i - 1].SetActive(true);            
        }
    }

    public void SetScore(int score)
    {
        _score.text = string.Format("{0}", score);
    }

    public void MenuPressed()
    {
        // Unlike the other dialogs, this one closes before it invokes the callback.
        Close();
        if (onMenuPressed != null) onMenuPressed();
    }

    public void SharePressed()
    {
		// When no stored level matches, FirstOrDefault passes null on.
		var levelInfo = StorageManager.Levels.Items.FirstOrDefault(l => l.LevelNumber == _levelNumber);
		FBManager.PostLevelCompleted(levelInfo, (s) =>
				{
                    // Runs only when the post completes, and swaps in the share-done text.
                    _shareText.text = LanguageManager.Instance.GetTextValue("FBShareDone");
				});
    }

    public void NextLevelPressed()
    {
        Close();
        if (onNextLevelPressed != null) onNextLevelPressed();
    }

    /// <summary>
    /// Closing by other means counts as going to the next level.
    /// </summary>
    public override void CloseAction()
    {
        NextLevelPressed();
    }
}
