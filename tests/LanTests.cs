using System.Linq;
using System.Reflection;
using com.pgbrain.easylan;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 19-22: the phone's network controls, hosting and joining a LAN match, the LAN chat.</summary>
public class LanTests : GameTest
{
    const string Created = "your networks successfully has created";
    Text message, count;
    Dropdown list;
    Button client, server, connect;
    GameObject lobby;

    public LanTests()
    {
        HotSpotSection.Reset();
        GameObject distributer = EngineHost.Prefab("distributer", typeof(Distributer), typeof(NetworkView));
        distributer.tag = "Distributer";
        EngineHost.RegisterResource("Prefabs/distributer", distributer);
    }

    static T UI<T>(string name) where T : Component { return new GameObject(name, typeof(RectTransform)).AddComponent<T>(); }

    static GameObject Hidden(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>The network panel's object, tagged GameController, with its animator and the panel's UI.</summary>
    GameObject Panel()
    {
        message = UI<Text>("message"); count = UI<Text>("count");
        list = UI<Dropdown>("list"); list.captionText = UI<Text>("caption");
        client = UI<Button>("client"); server = UI<Button>("server"); connect = UI<Button>("connect");
        connect.gameObject.SetActive(false);
        var go = new GameObject("NetworkManager") { tag = "GameController" };
        go.AddComponent<Animator>();
        return go;
    }

    NetworkManagerEL LobbyScene()
    {
        var rede = new GameObject("rede");
        rede.AddComponent<CaptainsMess>();
        rede.AddComponent<NetworkManager>().playerPrefab = EngineHost.Prefab("player", typeof(NetworkBehaviour));
        var m = Panel().AddComponent<NetworkManagerEL>();
        m.NetworkPanel_Message = message; m.ClientCountShow = count; m.ScanShowList = list;
        m.StartClientBTN = client; m.StartServerBTN = server; m.ConnectToNetworkBTN = connect;
        m.lobby = lobby = Hidden("lobby"); m.rede = rede; m.namaserver = UI<Text>("namaserver");
        m.createserver = Hidden("createserver"); m.dropdownGO = Hidden("dropdown");
        client.onClick.AddListener(m.StartClient); server.onClick.AddListener(m.StartServer); connect.onClick.AddListener(m.connect);
        EngineHost.Frame();
        return m;
    }

    static NetworkBehaviour LocalPlayer() { return GameObject.Find("player(Clone)").GetComponent<NetworkBehaviour>(); }

    /// <summary>The other phone calls DistributeMessage on the networked Distributer.</summary>
    static void HandIn(string text)
    {
        OtherPhone.SendsRPC(GameObject.FindGameObjectWithTag("Distributer").GetComponent<NetworkView>().viewID, "DistributeMessage", text);
    }

    [Fact]
    public void PhoneNetworkControls()
    {
        var handle = new GameObject("handle").AddComponent<Handle>();
        FieldInfo scanResult = typeof(Handle).GetField("scanResult", BindingFlags.Instance | BindingFlags.NonPublic);
        HotSpotSection.InRange("home", "k1");
        HotSpotSection.InRange("proteos_kingdom7", "proteoskingdom");
        EngineHost.Frame();
        handle.Scan();
        Assert.Equal("wifi is off. please turn on wifi first", scanResult.GetValue(handle));

        handle.turnWifiOn();
        EngineHost.Run(2.5f); // the first poll of the state comes 2 s after Start
        handle.Scan();
        EngineHost.Run(3.5f);
        Assert.Equal("AvailableNetworks:\nhome\nproteos_kingdom7\n", scanResult.GetValue(handle));
        Assert.Contains(scanResult.GetValue(handle), EngineHost.Drawn);

        handle.TurnOnHotSpot();
        Assert.True(HotSpotSection.isApOn());
        Assert.False(HotSpotSection.checkWifiState());
        Assert.Equal("proteos_kingdom", HotSpotSection.ApName);
        EngineHost.Run(1);
        handle.turnApOff();
        Assert.False(HotSpotSection.isApOn());

        handle.ToggleData();
        Assert.True(HotSpotSection.GetMobileDataState());
        EngineHost.Run(1);
        handle.ToggleData();
        Assert.False(HotSpotSection.GetMobileDataState());
        Assert.Empty(Errors);
    }

    [Fact]
    public void HostingALanMatch()
    {
        NetworkManagerEL m = LobbyScene();
        HotSpotSection.TurnOn();
        server.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => message.text == Created, 8));
        Assert.False(HotSpotSection.checkWifiState());
        Assert.StartsWith("proteos_kingdom", HotSpotSection.ApName);
        Assert.Equal(HotSpotSection.ApName, m.namaserver.text);
        Assert.Equal(NetworkPeerType.Server, Network.peerType);
        Assert.Equal(new[] { "Instantiate(distributer)" }, OtherPhone.Received);

        OtherPhone.Joins();
        EngineHost.Run(1.5f);
        Assert.Equal("1", count.text);
        HandIn("ready");
        Assert.True(lobby.activeSelf);
        Assert.False(m.gameObject.activeSelf);
        Assert.True(LocalPlayer().isServer);
        Assert.Empty(Errors);
    }

    [Fact]
    public void JoiningALanMatch()
    {
        LobbyScene();
        client.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => message.text == "nothing has found, please scan again", 6));
        Assert.True(client.gameObject.activeSelf && server.gameObject.activeSelf);

        HotSpotSection.InRange("home", "k1");
        HotSpotSection.InRange("proteos_kingdom42", "proteoskingdom");
        OtherPhone.Hosts(25000, "Prefabs/distributer");
        client.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => connect.gameObject.activeSelf, 6));
        Assert.Equal(new[] { "proteos_kingdom42" }, list.options.Select(o => o.text));
        connect.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => lobby.activeSelf, 12));
        Assert.Equal("proteos_kingdom42", HotSpotSection.Joined);
        Assert.Equal(NetworkPeerType.Client, Network.peerType);
        Assert.Equal(new[] { "DistributeMessage(ready)" }, OtherPhone.Received);
        Assert.False(LocalPlayer().isServer);
        Assert.Empty(Errors);
    }

    [Fact]
    public void JoinFailuresShowTheirMessageAndBringTheButtonsBack()
    {
        LobbyScene();
        HotSpotSection.InRange("home", "k1");
        client.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => client.gameObject.activeSelf, 6));
        Assert.Equal(" ", message.text);
        Assert.True(server.gameObject.activeSelf);
        Assert.False(connect.gameObject.activeSelf);

        // The game's hotspot is in range, but no server runs behind it.
        HotSpotSection.InRange("proteos_kingdom5", "proteoskingdom");
        client.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => connect.gameObject.activeSelf, 6));
        connect.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => message.text == "failed to connect, please try again", 12));
        Assert.True(connect.gameObject.activeSelf);
        Assert.False(lobby.activeSelf);
    }

    [Fact]
    public void LanChat()
    {
        NetworkManager0 m = null;
        Button send = null;
        EngineHost.RegisterScene("chatroom", () =>
        {
            m = Panel().AddComponent<NetworkManager0>();
            m.NetworkPanel_Message = message; m.ClientCountShow = count; m.ScanShowList = list;
            m.StartClientBTN = client; m.StartServerBTN = server; m.ConnectToNetworkBTN = connect;
            m.ChatBox = UI<Text>("chat"); m.InputBox = UI<InputField>("input"); m.ChatPanel = Hidden("chatpanel");
            send = UI<Button>("send");
            send.onClick.AddListener(m.SendMessageToDistributer); server.onClick.AddListener(m.StartServer);
        });
        EngineHost.LoadScene("chatroom");
        EngineHost.Frame();
        server.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => message.text == Created, 8));
        Assert.Equal("proteos_kingdom", HotSpotSection.ApName); // the exact name a chat client lists
        Assert.True(m.ChatPanel.activeSelf);

        OtherPhone.Joins();
        EngineHost.Frame();
        m.InputBox.text = "hello";
        send.onClick.Invoke();
        HandIn("hi there");
        Assert.Equal("he:  hi there\nyou:  hello\n", m.ChatBox.text);
        Assert.Equal(new[] { "Instantiate(distributer)", "DistributeMessage(hello)" }, OtherPhone.Received);
        Assert.Empty(Errors);
    }
}
