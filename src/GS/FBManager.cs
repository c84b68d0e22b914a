using UnityEngine;

namespace GS
{
    // PLACEHOLDER (to be written by the Facebook issue)
    public class FBManager : MonoBehaviour
    {
        public void InitFBAR() { }
        public void InitFBARFriendsList() { }
        public void GetFriendsInfoAR() { }
        public void GetFriendsInfoARHoFFriends() { }
        public void GetFriendsInfoARFriendsList() { }
    }
}
