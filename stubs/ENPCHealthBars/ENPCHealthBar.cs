// Stand-in for the ENPCHealthBars asset: a bar over a unit that keeps the value and camera it is given.
using UnityEngine;

namespace SnazzlebotTools.ENPCHealthBars
{
    public class ENPCHealthBar : MonoBehaviour
    {
        public int Value = 100;
        public Camera FaceCamera;
    }
}
