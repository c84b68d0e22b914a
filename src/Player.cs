/*
 * Unity component whose only member is an event that is set up in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyAR;
using UnityEngine.Events;

public class Player:MonoBehaviour {

	[SerializeField] private UnityEvent onSharedEnabled;

}
