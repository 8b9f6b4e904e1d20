/*
 * Shows either a Facebook login dialog or a leaderboard, depending on FBManager's login state. It
 * fills the leaderboard with one NGUI item per player. Start resolves the panels, sets visibility
 * and requests scores when already logged in. A login requests scores half a second later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TopPlayersView : MonoBehaviour
{
    public GameObject PlayerItemPerfab;
    public GameObject FacebookDialog;
    public GameObject TopPlayersDialog;

    private GameObject initPanel;
    private GameObject connectPanel;
    private GameObject connectingPanel;
    private GameObject failPanel;

    /// <summary>
    /// Searches inactive children too. First throws if any of the four named panels is missing, so
    /// the names must match the scene.
    /// </summary>
    private void ResolvePanels()
    {
        var panels = FacebookDialog.GetComponentsInChildren<UIWidget>(true);
        initPanel = panels.First(p => p.name == "Init").gameObject;
        connectPanel = panels.First(p => p.name == "Connect").gameObject;
        connectingPanel = panels.First(p => p.name == "Connecting").gameObject;
        failPanel = panels.First(p => p.name == "Fail").gameObject;
    }

    private void Start()
    {
        // Panels must be resolved first, because CheckVisibility uses them when the user is not
        // logged in.
        ResolvePanels();
        CheckVisibility();

        if (FBManager.IsLoggedIn)
        {
            FBManager.FillScores(FillTopPlayers);
        }
    }

    public void LoginAndFillScopes()
    {
        FBManager.Login(() =>
        {
            Invoke("FillTopPlayers", 0.5f);
        });
    }

    private void CheckVisibility()
    {
        TopPlayersDialog.SetActive(FBManager.IsLoggedIn);
        FacebookDialog.SetActive(!FBManager.IsLoggedIn);

        if (FBManager.IsLoggedIn == false)
        {
            initPanel.SetActive(!FBManager.IsInitialized);
            connectPanel.SetActive(FBManager.IsInitialized);
            failPanel.SetActive(false);
            connectingPanel.SetActive(false);
        }
    }

    /// <summary>
    /// A parameterless wrapper, so Invoke can call it by name; it passes the list overload as the
    /// callback.
    /// </summary>
    private void FillTopPlayers()
    {
        FBManager.FillScores(FillTopPlayers);
    }

    private void FillTopPlayers(List<PlayerInfo> topPlayers)
    {
        CheckVisibility();

        var grid = gameObject.GetComponentInChildren<UIGrid>();
        UICenterOnChild target = null;

        foreach (var player in topPlayers)
        {
            var playerInfoItem = NGUITools.AddChild(grid.gameObject, PlayerItemPerfab);
            var item = playerInfoItem.GetComponent<PlayerItem>();
            item.InfoItem = player;

            if (item.InfoItem.IsMe)
            {
                target = item.gameObject.AddComponent<UICenterOnChild>();
            }
            item.RefreshLabel();
        }

        grid.Reposition();

        // Centres once on the player's item, then disables the centring component.
        if (target)
        {
            target.Recenter();
            target.enabled = false;
        }

    }
}
