using UnityEngine;
using UnityEngine.Networking;

// PLACEHOLDER (to be written by the multiplayer issue)
public class ExamplePlayerScript : NetworkBehaviour
{
    public void spawnchar(int cardnum) { }
    public void spawnspesialattack() { }
    public void activatespesialattack() { }
    public void changehealth(string name, int damage) { }
    public void changehealthtower(string name, int damage) { }
    public void callspawnleader(string tag) { }
}
