/*
 * Declares a three-way toggle value: unchecked, partially checked or checked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GS
{
    public enum ToggleState { Unchecked, Partial, Checked }
}
