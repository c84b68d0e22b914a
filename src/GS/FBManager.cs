/*
 * Signs the player in to Facebook step by step through the SDK's callbacks, stores the Facebook
 * id, name and picture link in FBData's static fields, sends them to the server, and then switches
 * screens. Connect calls itself again after FB.Init and after a successful login, so a single call
 * covers every state the SDK can be in. Separately, the friend lookups ask Facebook for the friend
 * list and start one server query per friend id. For each friend the server knows, a template bar
 * is cloned into a named Canvas panel. The "loading" panel is hidden when the sign-in ends,
 * whether it succeeded or was refused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.Unity;

namespace GS
{
    /// <summary>
    /// Signs the player in to Facebook, tells the game server their Facebook id and picture, and fills
    /// the screens' friends tabs with the friends who play. Lives on the persistent "FBManager" object
    /// beside FBData.
    /// </summary>
    public class FBManager : MonoBehaviour
    {
        /// <summary>
        /// Base address of the server scripts; update_fb.php and retrieve_fb.php are appended to
        /// it.
        /// </summary>
        string url = "http://game-server.example/unity_project/proteos_kingdom/";

        public void InitFBAR()
        {
            Connect(false);
        }
        public void InitFBARFriendsList()
        {
            Connect(true);
        }

        void Connect(bool friendsList)
        {
            // Each call does one step and then calls back into Connect: init if needed, log in if
            // needed, otherwise fetch "me". friendsList only chooses which screen follows.
            if (!FB.IsInitialized)
            {
                FB.Init(() => Connect(friendsList));
            }
            else if (FB.IsLoggedIn)
            {
                FB.API("me", HttpMethod.GET, result => StartCoroutine(connected(result.ResultDictionary, friendsList)));
            }
            else
            {
                // A cancelled or failed sign-in leaves FBData and the screens as they are, and ends the wait.
                FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, result => {
                    if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
                    {
                        Connect(friendsList);
                    }
                    else
                    {
                        CanvasChild("loading").gameObject.SetActive(false);
                    }
                });
            }
        }

        IEnumerator connected(IDictionary<string, object> me, bool friendsList)
        {
            // FBData is saved before the server post, so the local record keeps the Facebook
            // details even if the post fails. The reply is awaited but never read, and the screens
            // change whatever it holds.
            FBData.idFB = me["id"] as string;
            FBData.nama = me["name"] as string;
            FBData.pic = "https://graph.facebook.com/" + FBData.idFB + "/picture?type=large";
            FBData.isConnect = true;
            GetComponent<FBData>().saveData();

            WWWForm form = new WWWForm();
            form.AddField("id", FBData.idUser);
            form.AddField("idFB", FBData.idFB);
            form.AddField("pic", FBData.pic);
            WWW download = new WWW(url + "update_fb.php", form);
            yield return download;

            ChangeScenes scenes = Scenes();
            // Without friendsList the player goes on to choosing an enemy; with it, the Friends
            // screen replaces the main menu.
            if (!friendsList)
            {
                scenes.ConnectFB.SetActive(false);
                scenes.ChangeToChooseEnemy();
            }
            else
            {
                scenes.MainMenu.SetActive(false);
                scenes.connectFBfriendList.SetActive(false);
                scenes.Friends.SetActive(true);
            }
            // The sign-in has ended: InitFB's "loading" panel stops waiting.
            CanvasChild("loading").gameObject.SetActive(false);
        }

        // A panel of the Canvas by name, looked up inactive too, since it may be hidden.
        RectTransform CanvasChild(string name)
        {
            // Returns the first name match in the order GetComponentsInChildren gives, and the
            // Canvas itself is included. Gives null when nothing has that name.
            foreach (RectTransform r in GameObject.Find("Canvas").GetComponentsInChildren<RectTransform>(true))
            {
                if (r.name == name)
                {
                    return r;
                }
            }
            return null;
        }

        ChangeScenes Scenes()
        {
            return GameObject.Find("EventSystem").GetComponent<ChangeScenes>();
        }

        public void GetFriendsInfoAR()
        {
            GetFriends(Scenes().GlobalAndFriend.GetComponent<Invites>().friendBar, "ContentInviteFriends", true);
        }
        public void GetFriendsInfoARHoFFriends()
        {
            GetFriends(Scenes().Hof.GetComponent<leaderboard>().friendBar, "ContentHoFFriends", false);
        }
        public void GetFriendsInfoARFriendsList()
        {
            GetFriends(Scenes().Friends.GetComponent<loadfriendslist>().friendBar, "ContentFriendsList", false);
        }

        void GetFriends(GameObject friendBar, string content, bool selectable)
        {
            // When not signed in, no request is made and the tab's bars stay as they are.
            if (!FB.IsLoggedIn)
            {
                return;
            }
            FB.API("me/friends", HttpMethod.GET, result => {
                // Every id starts its own coroutine, so bars appear in the order the server
                // replies arrive, not in list order.
                foreach (object friend in (List<object>)result.ResultDictionary["data"])
                {
                    StartCoroutine(GetFriendInfo((string)((Dictionary<string, object>)friend)["id"], friendBar, content, selectable));
                }
            });
        }

        IEnumerator GetFriendInfo(string idFB, GameObject friendBar, string content, bool selectable)
        {
            WWWForm form = new WWWForm();
            form.AddField("idFB", idFB);
            WWW download = new WWW(url + "retrieve_fb.php", form);
            yield return download;
            // A friend who doesn't play has no record, so no bar.
            if (download.text == string.Empty)
            {
                yield break;
            }
            // Only the first '*'-separated record is used, and its '|' cells are read by position.
            // Cells 3 and 9 are passed as strings and all others are parsed as ints; cell 3 is
            // also the picture link loaded below. A non-numeric cell throws at int.Parse after the
            // bar was already cloned.
            string[] cells = download.text.Split('*')[0].Split('|');

            // SetParent with worldPositionStays false reapplies the template's position as local
            // values under the panel.
            GameObject tempFriendBar = Instantiate(friendBar, friendBar.transform.position, friendBar.transform.rotation);
            tempFriendBar.transform.SetParent(CanvasChild(content), false);
            PilihTeman bar = tempFriendBar.GetComponent<PilihTeman>();
            // Only the invite tab (selectable) fills bars through loadteman; the Hall of Fame and
            // friends-list tabs use loadtemanlist with the same arguments.
            if (selectable)
            {
                bar.loadteman(int.Parse(cells[4]), int.Parse(cells[5]), int.Parse(cells[6]), cells[3], cells[9], int.Parse(cells[7]), int.Parse(cells[8]), int.Parse(cells[1]), int.Parse(cells[2]), int.Parse(cells[0]));
            }
            else
            {
                bar.loadtemanlist(int.Parse(cells[4]), int.Parse(cells[5]), int.Parse(cells[6]), cells[3], cells[9], int.Parse(cells[7]), int.Parse(cells[8]), int.Parse(cells[1]), int.Parse(cells[2]), int.Parse(cells[0]));
            }

            foreach (Transform child in tempFriendBar.GetComponentsInChildren<Transform>(true))
            {
                // Every child named PP gets its own download of the picture, one after another. An
                // empty link leaves the template's sprite in place.
                if (child.gameObject.name == "PP" && cells[3] != string.Empty)
                {
                    WWW pic = new WWW(cells[3]);
                    yield return pic;
                    Texture2D picTexture = pic.texture;
                    child.gameObject.GetComponent<Image>().sprite = Sprite.Create(picTexture, new Rect(0, 0, picTexture.width, picTexture.height), new Vector2(0, 0));
                }
            }
        }
    }
}
