// Stand-in for the EasyAR tracker's image target: the host makes the camera see or lose the
// target, which raises TargetFound or TargetLost as the tracker would.
using System;
using UnityEngine;

namespace EasyAR
{
    public class ImageTarget
    {
        public string Name { get; set; } = "";
        public int Id { get; set; }
    }

    public class ImageTrackerBaseBehaviour : MonoBehaviour { }

    public class TargetAbstractBehaviour : MonoBehaviour
    {
        public ImageTarget Target = new ImageTarget();
        public event Action<TargetAbstractBehaviour> TargetFound;
        public event Action<TargetAbstractBehaviour> TargetLost;

        protected virtual void Awake() { }

        /// <summary>The camera sees the target.</summary>
        public void Found() { TargetFound?.Invoke(this); }
        /// <summary>The camera loses the target.</summary>
        public void Lost() { TargetLost?.Invoke(this); }
    }

    public class ImageTargetBaseBehaviour : TargetAbstractBehaviour
    {
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetLoad;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetUnload;
    }

    public class ImageTargetBehaviour : ImageTargetBaseBehaviour { }
}
