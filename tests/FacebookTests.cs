/*
 * Signs a player in through the menu, stores two more players on the game server and links one of
 * them to a Facebook friend id, so every test starts from the same three-player ranking. Each test
 * then drives the Facebook connect flow from a different panel with the signed-up account set on
 * FB.Account. It checks what FBData holds, what ends up in FBData.dat, and which rows the
 * opponent, hall-of-fame and friends lists draw. Bars and Shown read those rows back from the
 * PilihTeman components under a named content object.
 */
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Facebook connect, picking an opponent, the hall of fame, the friends list. Raka has
/// signed up; the server also holds Citra (80 poin) and Budi (50 poin), who is Raka's Facebook
/// friend; Raka's other friend, Dewi, doesn't play.
/// </summary>
public class FacebookTests : GameTest
{
    /// <summary>
    /// The first friend's id, 1002, is the one the constructor links to the second stored player.
    /// The other friend has no server record, so every friends list expects exactly one row.
    /// </summary>
    static readonly FacebookAccount Raka = new FacebookAccount("1001", "Raka Putra",
        new FacebookAccount("1002", "Budi"), new FacebookAccount("1003", "Dewi"));
    /// <summary>
    /// Each row is rank, name, points and level, in the order Shown joins them. The signed-up
    /// player has no points, so it ranks last.
    /// </summary>
    static readonly string[] Ranking = { "RANK 1 Citra 80 POIN LEVEL 4", "RANK 2 Budi 50 POIN LEVEL 3", "RANK 3 Raka 0 POIN LEVEL 0" };

    public FacebookTests()
    {
        // With no account set, Connect changes nothing until a test assigns one;
        // ConnectWithoutAccountChangesNothing depends on this.
        FB.Account = null;
        StartAtMenu();
        Assert.True(EngineHost.RunUntil(() => Find("StartGameButton") != null, 10));
        Click("StartGameButton");
        Find("InputUsername").GetComponent<InputField>().text = "Raka";
        Click("OK");
        Assert.True(EngineHost.RunUntil(() => Find("MainMenu") != null, 5));
        // Both players are stored only after the login has reached MainMenu.
        Store("Citra", 80, 4, 7);
        // The id returned here is needed to link this record to a Facebook id below.
        string budi = Store("Budi", 50, 3, 1);
        Send("update_fb.php", "id", budi, "idFB", "1002", "pic", "");
    }

    /// <summary>
    /// insert_ID.php creates the record and returns its id; update_poin.php then fills it in. The
    /// three character slots are char1, char1 + 1 and char1 + 2, so a player stored with char1 1
    /// owns characters 1, 2 and 3, along with sa 4 and tower 2.
    /// </summary>
    static string Store(string name, int poin, int level, int char1)
    {
        string id = Send("insert_ID.php", "nama", name);
        Send("update_poin.php", "id", id, "poin", poin, "level", level, "char1", char1, "char2", char1 + 1, "char3", char1 + 2, "sa", 4, "tower", 2);
        return id;
    }

    static PilihTeman[] Bars(string content)
    {
        // The true argument includes inactive children, so rows are found even while their tab is
        // hidden. First throws when no scene object has that name.
        return EngineHost.SceneObjects().First(o => o.name == content).GetComponentsInChildren<PilihTeman>(true);
    }

    static string[] Shown(string content)
    {
        // Rank, name, points and level texts are joined with single spaces to match the format of
        // Ranking.
        return Bars(content).Select(b => b.ranktext.text + " " + b.usernametext.text + " " + b.pointext.text + " " + b.level.text).ToArray();
    }

    /// <summary>
    /// Reads the save file on every call; it must already exist, which the constructor's login
    /// ensures.
    /// </summary>
    static string Saved() { return File.ReadAllText(Path.Combine(Application.persistentDataPath, "FBData.dat")); }

    static void ConnectFromOpponentList()
    {
        // The account must be set before Connect is clicked, or the connect panel stays open.
        FB.Account = Raka;
        Click("Play");
        Click("PlayFriend");
        Click("Connect");
        Assert.True(EngineHost.RunUntil(() => Find("GlobalAndFriend") != null, 5));
    }

    [Fact]
    public void FacebookConnect()
    {
        ConnectFromOpponentList();
        Assert.Null(Find("ConnectFB"));
        Assert.Null(Find("loading"));
        Assert.Equal(new[] { "1001", "Raka Putra" }, new[] { FBData.idFB, FBData.nama });
        Assert.Contains("1001", FBData.pic);
        Assert.True(FBData.isConnect);
        Assert.Contains("\"idFB\":\"1001\"", Saved());

        // Already connected: the opponent list opens without the connect panel.
        Click("Back");
        Click("PlayFriend");
        Assert.Null(Find("ConnectFB"));
        Assert.True(EngineHost.RunUntil(() => Find("GlobalAndFriend") != null, 5));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ConnectWithoutAccountChangesNothing()
    {
        // The save file is taken before the clicks so that it can be compared with the file
        // afterwards.
        string saved = Saved();
        Click("Play");
        Click("PlayFriend");
        Click("Connect");
        // One second of running gives any reply time to arrive before the state is checked.
        EngineHost.Run(1);
        Assert.False(FBData.isConnect);
        Assert.Null(FBData.idFB);
        Assert.Equal(saved, Saved());
        Assert.NotNull(Find("ConnectFB"));
        Assert.Null(Find("GlobalAndFriend"));
        Assert.Null(Find("loading"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void PickingAnOpponent()
    {
        ConnectFromOpponentList();
        // The friends list fills only after the server replies, so the test waits for its single
        // row before it reads either list.
        Assert.True(EngineHost.RunUntil(() => Bars("ContentInviteFriends").Length == 1, 5));
        Assert.Equal(Ranking, Shown("ContentInviteGlobal"));
        Assert.Equal(new[] { Ranking[1] }, Shown("ContentInviteFriends"));

        // Turning the tab's toggle on swaps FriendsInvite in for GlobalInvite.
        Find("FriendsTab").GetComponent<Toggle>().isOn = true;
        Assert.NotNull(Find("FriendsInvite"));
        Assert.Null(Find("GlobalInvite"));

        // Switching a row's pilih toggle on picks that player; the next frame lets the row copy
        // its record into FBData.
        Bars("ContentInviteFriends")[0].pilih.isOn = true;
        EngineHost.Frame();
        Assert.Equal("Budi", FBData.usernameLawan);
        // These come from Store with char1 1, sa 4, tower 2 and level 3: characters 1, 2 and 3,
        // then 4, 2 and 3.
        Assert.Equal(new[] { 1, 2, 3, 4, 2, 3 }, new[] { FBData.char1Lawan, FBData.char2Lawan, FBData.char3Lawan, FBData.saLawan, FBData.towerLawan, FBData.levelLawan });
        Assert.Empty(Errors);
    }

    [Fact]
    public void HallOfFame()
    {
        // Here the account connects from the Friends panel; the hall of fame then uses that stored
        // connection without a connect step.
        FB.Account = Raka;
        Click("Friends");
        Click("Connect");
        Assert.True(EngineHost.RunUntil(() => Find("Friends") != null && Find("MainMenu") == null, 5));
        Click("Back");
        Click("HallOfFame");
        Assert.True(EngineHost.RunUntil(() => Bars("ContentHoFFriends").Length == 1, 5));
        Assert.Equal(Ranking, Shown("ContentHoFGlobal"));
        Assert.Equal(new[] { Ranking[1] }, Shown("ContentHoFFriends"));

        Find("FriendsTab").GetComponent<Toggle>().isOn = true;
        Assert.NotNull(Find("FriendsHoF"));
        Assert.Null(Find("GlobalHoF"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void FriendsList()
    {
        FB.Account = Raka;
        Click("Friends");
        // Until the account connects, the Friends panel shows its own connect prompt.
        Assert.NotNull(Find("connectFBfriendList"));
        Click("Connect");
        Assert.True(EngineHost.RunUntil(() => Bars("ContentFriendsList").Length == 1, 5));
        Assert.Null(Find("MainMenu"));
        Assert.Null(Find("connectFBfriendList"));
        Assert.Equal(new[] { Ranking[1] }, Shown("ContentFriendsList"));
        Assert.Contains("\"isConnect\":true", Saved());
        Assert.Empty(Errors);
    }
}
