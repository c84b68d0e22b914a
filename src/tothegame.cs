/*
 * Waits one second after start, then loads the chatroom scene.
 */
using UnityEngine;
using System.Collections;

public class tothegame : MonoBehaviour {
		void Start () {
			StartCoroutine (gogame());
		}

		IEnumerator gogame()
		{
		yield return new WaitForSeconds(1);
		Application.LoadLevel ("chatroom");
		}

		void Update () {
		
		}

	}
