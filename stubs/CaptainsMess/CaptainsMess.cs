// Stand-in for the CaptainsMess LAN lobby library: hosting and joining go to UNET's NetworkManager.
using UnityEngine;
using UnityEngine.Networking;

public class CaptainsMess : MonoBehaviour
{
    /// <summary>Starts this phone as the lobby's host.</summary>
    public void StartHosting()
    {
        NetworkManager.singleton.StartHost();
    }

    /// <summary>Joins the lobby that the other phone hosts.</summary>
    public void AutoConnect()
    {
        NetworkManager.singleton.StartClient();
    }
}
