/*
 * Serializable data holding two integers and six integer arrays, with no behavior of its own.
 */
using UnityEngine;
using System;

[Serializable]
class PlayerData3 {
	public int experience;
	public int level;
	public int[] charcommonexp;
	public int[] charcommonlvl;
	public int[] charrareexp;
	public int[] charrarelvl;
	public int[] charuniqueexp;
	public int[] charuniquelvl;
}
