/*
 * Drives the LAN scenes against HotSpotSection, which holds the phone's wifi, hotspot and
 * mobile-data state and the networks in range, and against OtherPhone, which records what the
 * second device receives and can host on a network. Scenes.OpenLobby brings a test into a hosted
 * or joined lobby from the mode menu. The other tests exercise the handle scene's network buttons,
 * join failures and the chatroom. Results are read from drawn text, named UI objects and
 * Network.peerType.
 */
using System.Linq;
using com.pgbrain.easylan;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

/// <summary>The phone's network controls, hosting and joining a LAN match, the LAN chat.</summary>
public class LanTests : GameTest
{
    /// <summary>
    /// The chatroom shows this exact message once hosting has succeeded.
    /// </summary>
    const string Created = "your networks successfully has created";

    /// <summary>
    /// xUnit creates a new instance for every test, so this reset keeps networks and switch states
    /// from one test out of the next.
    /// </summary>
    public LanTests() { HotSpotSection.Reset(); }

    /// <summary>
    /// Find returns null when no player has spawned yet, so the GetComponent call throws in that
    /// case.
    /// </summary>
    static NetworkBehaviour LocalPlayer() { return Find("Player(Clone)").GetComponent<NetworkBehaviour>(); }

    static bool Shown(string name) { return Find(name) != null; }

    [Fact]
    public void PhoneNetworkControls()
    {
        Scenes.RegisterAll();
        EngineHost.LoadScene("handle");
        // Two networks in range: an unrelated one and one named like a game network.
        HotSpotSection.InRange("home", "k1");
        HotSpotSection.InRange("proteos_kingdom7", "proteoskingdom");
        EngineHost.Frame();
        Click("Scan");
        EngineHost.Frame();
        // While wifi is off, a scan draws only this warning.
        Assert.Equal(new[] { "wifi is off. please turn on wifi first" }, EngineHost.Drawn);

        Click("WifiOn");
        EngineHost.Run(2.5f); // the first poll of the state comes 2 s after Start
        Click("Scan");
        // Scan results are drawn as a header followed by one line per network, each ending in a
        // newline, in the order they were put in range.
        EngineHost.Run(3.5f);
        Assert.Equal(new[] { "AvailableNetworks:\nhome\nproteos_kingdom7\n" }, EngineHost.Drawn);
        Click("WifiOff");
        Assert.False(HotSpotSection.checkWifiState());

        Click("HotSpotOn");
        // When the hotspot is turned on from this scene, its name has no numeric suffix.
        Assert.True(HotSpotSection.isApOn());
        Assert.Equal("proteos_kingdom", HotSpotSection.ApName);
        // Waits a second before the next toggle; each click on Data flips the mobile-data state.
        EngineHost.Run(1);
        Click("HotSpotOff");
        Assert.False(HotSpotSection.isApOn());

        Click("Data");
        Assert.True(HotSpotSection.GetMobileDataState());
        EngineHost.Run(1);
        Click("Data");
        Assert.False(HotSpotSection.GetMobileDataState());
        Assert.Empty(Errors);
    }

    [Fact]
    public void HostingALanMatch()
    {
        // The hotspot is already on before the lobby opens; hosting leaves wifi off and names the
        // hotspot with the game prefix.
        HotSpotSection.TurnOn();
        AtChooseMode();
        Assert.True(Scenes.OpenLobby(true));
        Assert.False(HotSpotSection.checkWifiState());
        Assert.StartsWith("proteos_kingdom", HotSpotSection.ApName);
        // The lobby's server name shows the hotspot name.
        Assert.Equal(HotSpotSection.ApName, TextOf("ServerName"));
        Assert.Equal(NetworkPeerType.Server, Network.peerType);
        // As host, this phone makes the other phone instantiate the distributer.
        Assert.Equal(new[] { "Instantiate(distributer)" }, OtherPhone.Received);
        // Count shows one player, the host itself.
        Assert.Equal("1", TextOf("Count"));
        Assert.True(Shown("PlayLAN"));
        Assert.False(Shown("NetworkManager"));
        Assert.True(LocalPlayer().isServer);
        Assert.Empty(Errors);
    }

    [Fact]
    public void JoiningALanMatch()
    {
        AtChooseMode();
        HotSpotSection.InRange("home", "k1");
        Assert.True(Scenes.OpenLobby(false));
        // The unrelated network is filtered out, so the dropdown lists only the game network.
        Assert.Equal(new[] { "proteos_kingdom42" }, EngineHost.SceneObjects().Single(o => o.name == "Networks").GetComponent<Dropdown>().options.Select(o => o.text));
        Assert.Equal("proteos_kingdom42", HotSpotSection.Joined);
        Assert.Equal(NetworkPeerType.Client, Network.peerType);
        // After joining, the client sends a ready message to the host.
        Assert.Equal(new[] { "DistributeMessage(ready)" }, OtherPhone.Received);
        Assert.True(Shown("PlayLAN"));
        Assert.False(LocalPlayer().isServer);
        Assert.Empty(Errors);
    }

    [Fact]
    public void JoinFailuresShowTheirMessageAndBringTheButtonsBack()
    {
        AtChooseMode();
        Click("LAN");
        EngineHost.Frame();
        Click("StartClient");
        // With nothing in range, the search ends with this message and both start buttons come
        // back.
        Assert.True(EngineHost.RunUntil(() => TextOf("Message") == "nothing has found, please scan again", 6));
        Assert.True(Shown("StartClient") && Shown("StartServer"));

        HotSpotSection.InRange("home", "k1");
        Click("StartClient");
        Assert.True(EngineHost.RunUntil(() => Shown("StartClient"), 6));
        // When only an unrelated network is in range, the message is a single space and no connect
        // button appears.
        Assert.Equal(" ", TextOf("Message"));
        Assert.True(Shown("StartServer"));
        Assert.False(Shown("ConnectNetwork"));

        // A game's hotspot is in range, but the other phone hosts behind another one, out of reach.
        HotSpotSection.InRange("proteos_kingdom5", "proteoskingdom");
        // The other phone hosts on proteos_kingdom42, which is not in range, so joining
        // proteos_kingdom5 succeeds at the wifi level but the network connection fails.
        OtherPhone.Hosts("proteos_kingdom42", 25000, "Prefabs/distributer");
        Click("StartClient");
        Assert.True(EngineHost.RunUntil(() => Shown("ConnectNetwork"), 6));
        Click("ConnectNetwork");
        Assert.True(EngineHost.RunUntil(() => TextOf("Message") == "failed to connect, please try again", 12));
        // The joined network is still recorded after the failure, and the connect button stays up
        // so the player can try again.
        Assert.Equal("proteos_kingdom5", HotSpotSection.Joined);
        Assert.True(Shown("ConnectNetwork"));
        Assert.False(Shown("Lobby"));
    }

    [Fact]
    public void LanChat()
    {
        Scenes.RegisterAll();
        EngineHost.LoadScene("chatroom");
        EngineHost.Frame();
        Click("StartServer");
        Assert.True(EngineHost.RunUntil(() => TextOf("Message") == Created, 8));
        Assert.Equal("proteos_kingdom", HotSpotSection.ApName); // the exact name a chat client lists
        Assert.True(Shown("ChatPanel"));

        // The frame gives the joining phone time to register before a message is sent.
        OtherPhone.Joins();
        EngineHost.Frame();
        Find("Input").GetComponent<InputField>().text = "hello";
        Click("Send");
        Scenes.OtherPhoneSays("hi there");
        // Newer lines come first, so the reply received later sits above this phone's own line.
        // Each line has a two-space gap after its prefix.
        Assert.Equal("he:  hi there\nyou:  hello\n", TextOf("ChatBox"));
        // The sent text reaches the other phone as a DistributeMessage call, after the
        // instantiation from hosting.
        Assert.Equal(new[] { "Instantiate(distributer)", "DistributeMessage(hello)" }, OtherPhone.Received);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ChatClientListsOnlyTheGameNetwork()
    {
        Scenes.RegisterAll();
        EngineHost.LoadScene("chatroom");
        EngineHost.Frame();
        HotSpotSection.InRange("home", "k1");
        Click("StartClient");
        Assert.True(EngineHost.RunUntil(() => Shown("StartClient"), 6));
        // Unlike the lobby's client, which shows a single space in this case, the chatroom's
        // client reports that nothing was found.
        Assert.Equal("nothing has found, please scan again", TextOf("Message"));
        Assert.True(Shown("StartServer"));
        Assert.False(Shown("ConnectNetwork"));
    }
}
