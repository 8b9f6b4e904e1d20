/*
 * Keeps progress for 40 levels in PlayerPrefs as one serialized list under a single key. Load
 * reads that list, or builds a fresh one with level 1 Current and the rest Locked and saves it at
 * once. SetLeveleCompleted marks a level done, keeps its best stars and score, grants gems for
 * newly activated bonuses, opens the next level and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SceneInfo
{
}

public class LevelInfoItem
{
	public int LevelNumber { get; set; }

	public LevelStateEnum State { get; set; }

	public int StarsCount { get; set; }

	public int Scores { get; set; }

	public SceneInfo Scene { get; set; }

	public List<string> ActivatedBonusesIds { get; set; }
}

public class LevelsInfo
{
	private const string constKey = "LevelsInfo";

	public List<LevelInfoItem> Items { get; set; }

	public void SetLeveleCompleted(int levelNumber, int stars, int score, List<string> activatedBonusesIds, out bool gameCompleted)
	{
		gameCompleted = false;
		// levelNumber is expected to match an item, since the result is used directly below.
		LevelInfoItem currentLevel = Items.FirstOrDefault((LevelInfoItem a) => a.LevelNumber == levelNumber);
		if (currentLevel.ActivatedBonusesIds == null)
		{
			currentLevel.ActivatedBonusesIds = new List<string>();
		}
		IEnumerable<string> newBonusIds = from b in activatedBonusesIds
			where !currentLevel.ActivatedBonusesIds.Contains(b)
			select b;
		// Count runs before AddRange, so only ids not yet recorded pay out, e.g. 3 new ids add 6
		// gems and a replay with the same ids adds none.
		ServiceLocator.Get<IGameInfoServices>().Gems += newBonusIds.Count() * 2;
		currentLevel.ActivatedBonusesIds.AddRange(newBonusIds);
		currentLevel.State = LevelStateEnum.Completed;
		// Stars keep the best, like the score, so a weaker replay does not lower the count.
		currentLevel.StarsCount = Math.Max(currentLevel.StarsCount, stars);
		if (currentLevel.Scores < score)
		{
			currentLevel.Scores = score;
			// Only a new best score publishes the sum over all levels, e.g. best scores 100 and
			// 250 publish 350.
			int scores = Items.Sum((LevelInfoItem i) => i.Scores);
			FBManager.PublishScores(scores);
		}
		LevelInfoItem nextLevel = Items.FirstOrDefault((LevelInfoItem a) => a.LevelNumber == levelNumber + 1);
		if (nextLevel != null)
		{
			// A level already Completed is left as it is; only a Locked one becomes Current.
			if (nextLevel.State == LevelStateEnum.Locked)
			{
				nextLevel.State = LevelStateEnum.Current;
			}
		}
		else
		{
			// No level numbered one higher exists, e.g. after level 40, so the game counts as
			// finished.
			gameCompleted = true;
		}
		Save();
	}

	private void InitailizeLevelList()
	{
		Items = new List<LevelInfoItem>();
		int i = 1;
		while (i <= 40)
		{
			Items.Add(new LevelInfoItem
			{
				LevelNumber = i,
				Scores = 0,
				StarsCount = 0,
				State = LevelStateEnum.Locked
			});
			i++;
		}
		// The first level is made Current so a new player can start it.
		LevelInfoItem firstLevel = Items.First();
		firstLevel.Scores = 0;
		firstLevel.StarsCount = 0;
		firstLevel.State = LevelStateEnum.Current;
	}

	public void Load()
	{
		if (PlayerPrefs.HasKey(constKey))
		{
			Items = Serializer.DeserializeObject<List<LevelInfoItem>>(PlayerPrefs.GetString(constKey));
		}
		else
		{
			InitailizeLevelList();
			Save();
		}
	}

	public void Save()
	{
		PlayerPrefs.SetString(constKey, Serializer.SerializeObject(Items));
		PlayerPrefs.Save();
	}

	public bool IsLevelCompleted(int levelNumber)
	{
		LevelInfoItem levelInfoItem = Items.FirstOrDefault((LevelInfoItem l) => l.LevelNumber == levelNumber);
		// An unknown level number gives false.
		return levelInfoItem != null && levelInfoItem.State == LevelStateEnum.Completed;
	}
}
