/*
 * Drives the networked scenes: a direct host and join through the Connect and Room scenes, the
 * start of a network game from the lobby, and a full battle played as host or as client.
 * StartMultiplayerBattle is the shared path for the battle tests: it opens the lobby, presses
 * PlayLAN, scans four cards and enters game 1. OtherPlayer stands in for the remote phone by
 * invoking Cmd or Rpc methods on the local player. LocalPlayer finds the spawned player object.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

/// <summary>Direct host and join, the network game start, the multiplayer battle.</summary>
public class MultiplayerTests : GameTest
{
    /// <summary>
    /// Find returns null when no player has spawned, so the GetComponent call throws in that case.
    /// </summary>
    static ExamplePlayerScript LocalPlayer() { return Find("Player(Clone)").GetComponent<ExamplePlayerScript>(); }

    [Fact]
    public void DirectHostAndJoin()
    {
        Scenes.RegisterDirect();
        EngineHost.LoadScene("Connect");
        EngineHost.Run(0.6f);
        NetworkManager manager = NetworkManager.singleton;
        // The port is set to 1 so the next check shows that hosting puts 7777 back.
        manager.networkPort = 1;
        Click("ButtonStartHost");
        Assert.Equal(7777, NetworkManager.singleton.networkPort);
        Assert.True(LocalPlayer().isServer && LocalPlayer().isLocalPlayer);

        EngineHost.LoadScene("Room");
        EngineHost.Run(1.1f);
        // The player object survives the load of the Room scene.
        Assert.True(LocalPlayer().isServer); // the player comes with the new scene
        Click("DisconnectButton");
        EngineHost.Frame();
        // Disconnecting destroys the player object.
        Assert.Null(Find("Player(Clone)"));

        EngineHost.LoadScene("Connect");
        EngineHost.Run(0.6f);
        // The address goes into the Text child of the input field, where the join reads it.
        Find("InputFieldIPAddress").transform.Find("Text").GetComponent<Text>().text = "10.0.0.7";
        Click("ButtonJoinGame");
        Assert.Equal("10.0.0.7", NetworkManager.singleton.networkAddress);
        Assert.False(LocalPlayer().isServer);
        // After both scene reloads there is still the same singleton manager and exactly one
        // NetworkManagerCustom.
        Assert.Same(manager, NetworkManager.singleton);
        Assert.Single(EngineHost.SceneObjects(), o => o.GetComponent<NetworkManagerCustom>() != null);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData("PlayLAN"), InlineData("Server"), InlineData("Client")]
    public void NetworkGameStart(string button)
    {
        AtChooseMode();
        Assert.True(Scenes.OpenLobby(true));
        Click(button);
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "ScanCharacter", 5));
        Assert.True(ChangeScenes.multiplayer);
        // PlayLAN leaves serveratauclient null; the Server and Client buttons set it to their
        // lowercased name.
        Assert.Equal(button == "PlayLAN" ? null : button.ToLower(), startnetwork.serveratauclient);
        Assert.Empty(Errors);
    }

    /// <summary>The lobby hosts or joins, the LAN button opens the scan, the cards are scanned, "game 1" starts non-AR.</summary>
    static GM StartMultiplayerBattle(bool host, string special = "2_spesial")
    {
        AtChooseMode();
        Assert.True(Scenes.OpenLobby(host));
        Click("PlayLAN");
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "ScanCharacter", 5));
        EngineHost.Frame();
        // The first card becomes the leader, so the leader is character 2; characters 1 and 3
        // become the guardians, and the last card is the special attack.
        ScanAndConfirm("2_common", "1_common", "3_common", special);
        return EnterBattle("game 1");
    }

    [Theory]
    [InlineData(true), InlineData(false)]
    public void MultiplayerBattle(bool host)
    {
        // The host's units are tagged ally and the client's units enemy.
        string side = host ? "ally" : "enemy", foe = host ? "enemy" : "ally";
        GM gm = StartMultiplayerBattle(host);
        ExamplePlayerScript player = LocalPlayer();
        Assert.Same(player.gameObject, gm.player);
        GameObject leader = player.leader;
        Assert.Equal("char2_common(Clone)", leader.name);
        Assert.Equal(side, leader.tag);
        // The host's leader starts at spawnpoint1 and the client's at spawnpoint2.
        Assert.Equal((host ? gm.spawnpoint1 : gm.spawnpoint2).transform.position, leader.transform.position);
        Assert.Same(gm.transform, leader.transform.parent);
        Assert.Same(player.gameObject, leader.GetComponent<movechar>().player);
        Assert.Contains(leader, host ? gm.Allies : gm.Enemies);

        // The other phone brings its guardian in; it comes next to this phone's leader.
        OtherPlayer.Calls(player, host ? "CmdSpawnchar" : "RpcSpawnchar", 5, foe);
        GameObject other = Assert.Single(GameObject.FindGameObjectsWithTag(foe));
        Assert.Equal("char5_common(Clone)", other.name);
        Assert.True(other.GetComponent<AIScript>().enabled);
        EngineHost.Frame();
        // The foe is put 4 units in front of the leader, toward the other side, so the leader
        // attacks it.
        other.transform.position = leader.transform.position + new Vector3(0, 0, host ? 4 : -4);
        AIScript hit = other.GetComponent<AIScript>();
        Assert.True(EngineHost.RunUntil(() => hit.currenthp < hit.hp, 3));
        Assert.Equal(hit.hp - leader.GetComponent<movechar>().attacks, hit.currenthp); // once, on the server's side
        Assert.True(EngineHost.RunUntil(() => other == null, 15));

        DragHandler card = gm.card1.GetComponent<DragHandler>();
        Assert.True(EngineHost.RunUntil(() => card.aktif, 10));
        // The first card becomes usable only after waiting, and dropping it must start a cooldown
        // of more than 9.
        Scenes.Drag(card, 10, -30, true); // let go over the hand: the guardian is in, so its cooldown runs
        Assert.True(card.cooldown > 9);
        // Index 1 assumes the leader is the first object with this tag, so the guardian is the
        // second.
        GameObject guardian = GameObject.FindGameObjectsWithTag(side)[1];
        Assert.Equal("char1_common(Clone)", guardian.name);
        Assert.True(guardian.GetComponent<AIScript>().enabled);
        Assert.Same(player.gameObject, guardian.GetComponent<AIScript>().player);
        Assert.Same(gm.transform, guardian.transform.parent);

        healpotion special = gm.card3.GetComponent<healpotion>();
        // The special card is dragged by hand: the drag begins, the pointer moves to (10, -20),
        // then the drag and its end follow.
        special.OnBeginDrag(null);
        EngineHost.Pointer(10, -20);
        special.OnDrag(null);
        special.OnEndDrag(null);
        Assert.True(player.spesial.activeSelf && player.spesial.GetComponent<spesialskill>().enabled);
        Assert.Equal(side + "SA", player.spesial.tag);
        Assert.Equal(new Vector3(10, -0.1f, -20), player.spesial.transform.position); // on the land
        EngineHost.Run(1.5f); // the meteors fall after 1 s
        Assert.Empty(Errors);

        // This phone's leader falls (on the host by the server's hit, on the client as the host passes it on).
        if (host) leader.GetComponent<movechar>().hpslider(5000);
        else OtherPlayer.Calls(player, "RpcDamage", leader.name, 5000);
        Assert.True(EngineHost.RunUntil(() => leader == null, 2));
        // The leader is gone once the 9.5 s have passed and returns within the next second, so it
        // respawns between 9.5 and 10.5 s after it falls.
        EngineHost.Run(9.5f);
        Assert.True(player.leader == null);
        Assert.True(EngineHost.RunUntil(() => player.leader != null, 1));
        Assert.Equal(side, player.leader.tag);

        // The viruzon main tower falls: the host wins by its leader's attack, the client loses.
        if (host) EngineHost.Tap(0, 75);
        else OtherPlayer.Calls(player, "RpcDamage", "ViruzonTower_2", 600);
        // The battle can take up to 40 s to show Win or Lose.
        Assert.True(EngineHost.RunUntil(() => Find(host ? "Win" : "Lose") != null, 40));
        Assert.Empty(Errors);
    }

    [Fact]
    public void DarkPoisonFromTheClientTurnsAHostUnitForEightSeconds()
    {
        // The client plays with 3_spesial as its special card.
        StartMultiplayerBattle(false, "3_spesial");
        // The host spawns a unit tagged ally on the client side.
        OtherPlayer.Calls(LocalPlayer(), "RpcSpawnchar", 5, "ally");
        GameObject unit = Assert.Single(GameObject.FindGameObjectsWithTag("ally"));
        // The unit is put at a fixed point before Cast.
        unit.transform.position = new Vector3(0, 0, 20);
        Cast(unit.transform);
        // The poison turns the unit to the client's side at once and gives it back after eight
        // seconds.
        Assert.Equal("enemy", unit.tag);
        EngineHost.Run(8.1f);
        Assert.Equal("ally", unit.tag);
        Assert.Empty(Errors);
    }
}
