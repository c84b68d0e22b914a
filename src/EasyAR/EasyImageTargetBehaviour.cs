/*
 * Reacts to an image marker being found or lost by switching game UI objects and shared GameScript
 * flags, and reports the scanned card to whichever scan scripts are assigned. Single-player and
 * multiplayer use different conditions for showing the game object, while losing the marker uses
 * one condition for both. The card data comes from the target name, read as a number, an
 * underscore, then a label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EasyAR
{
    public class EasyImageTargetBehaviour : ImageTargetBehaviour
    {
        public GameObject scanscript;
        public GameObject towerscanscript;
        public GameObject GM;
        public GameObject gamescript;
        public GameObject popup_arahkan_kamera;
        public GameObject artombol;
        public bool countdown = false;

        /// <summary>
        /// base.Awake() runs before the handlers are attached to the four target events that the
        /// base class declares.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            TargetFound += OnTargetFound;
            TargetLost += OnTargetLost;
            TargetLoad += OnTargetLoad;
            TargetUnload += OnTargetUnload;
        }

        /// <summary>
        /// In single player, the countdown starts only while the guide is off and AR mode is on,
        /// and only once, because countdown stays true and nothing here resets it.
        /// </summary>
        void OnTargetFound(TargetAbstractBehaviour behaviour)
        {
            if (!ChangeScenes.multiplayer)
            {
                if (this.GM != null && !GameScript.guide && !countdown && gamescript.GetComponent<GameScript>().ar)
                {
                    countdown = true;
                    artombol.SetActive(false);
                    StartCoroutine(gamescript.GetComponent<GameScript>().countdownstart());
                }
                if (this.GM != null && !GameScript.guide && gamescript.GetComponent<GameScript>().ar)
                {
                    popup_arahkan_kamera.SetActive(false);
                }
                // The game object is shown only after GameScript.startgame is set; before that,
                // finding the marker only hides the popup.
                if (this.GM != null && GameScript.startgame && gamescript.GetComponent<GameScript>().ar)
                {
                    this.GM.SetActive(true);
                }
            }
            else
            {
                if (this.GM != null && GameScript.multiplayerstart)
                {
                    popup_arahkan_kamera.SetActive(false);
                    this.GM.SetActive(true);
                }
            }
            // The static marker flag is set on every find, in either mode and whatever the checks
            // above decided.
            GameScript.marker = true;
            if (scanscript != null)
            {
                // A name such as "12_knight" gives cardscanned(12, "knight", "12_knight"); with no
                // underscore, Substring(0, -1) throws, and a non-numeric prefix makes int.Parse
                // throw.
                scanscript.GetComponent<ScanScript>().cardscanned(int.Parse(Target.Name.Substring(0, Target.Name.IndexOf('_'))), Target.Name.Substring(Target.Name.IndexOf('_') + 1), Target.Name);
            }
            Debug.Log("Trackable " + Target.Name + " found");
            if (towerscanscript != null)
            {
                towerscanscript.GetComponent<TowerScanScript>().cardscanned(int.Parse(Target.Name.Substring(0, Target.Name.IndexOf('_'))), Target.Name.Substring(Target.Name.IndexOf('_') + 1), Target.Name);
            }
            Debug.Log("Found: " + Target.Id);
        }

        void OnTargetLost(TargetAbstractBehaviour behaviour)
        {
            GameScript.marker = false;
            // There is no multiplayer check here, so losing the marker in AR mode hides the game
            // object and shows the popup in both modes.
            if (this.GM != null && !GameScript.guide && gamescript.GetComponent<GameScript>().ar)
            {
                this.GM.SetActive(false);
                popup_arahkan_kamera.SetActive(true);
            }
            Debug.Log("Lost: " + Target.Id);
        }

        void OnTargetLoad(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
        {
            Debug.Log("Load target (" + status + "): " + Target.Id + " (" + Target.Name + ")" + "  -> " + tracker);
        }

        void OnTargetUnload(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
        {
            Debug.Log("Unload target (" + status + "): " + Target.Id + " (" + Target.Name + ")" + "  -> " + tracker);
        }
    }
}
