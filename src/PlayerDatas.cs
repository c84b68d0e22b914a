using UnityEngine;
using EasyAR;
using UnityEngine.SceneManagement;
using System;


/**
 *Data  class Player 
 */
[System.Serializable]
class PlayerDatas
{
    /// <summary>
    /// Serialized fields are matched by name, so renaming one loses its saved value.
    /// </summary>
    public int idUser;
    public string username; //nama Player
    public int level; //Level Player
    public int exp; //Exp atau Progress Player
    public int poin;

    public string idFB, nama, pic;//FB
    public int char1, char2, char3, spesialAttack, levelTower;
    public bool isLoggedIn;
    public bool isConnect;
}
