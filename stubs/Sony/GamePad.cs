// Stand-in for the console sample's GamePad script (the sample is not here): which player the pad belongs to.
using UnityEngine;

public class GamePad : MonoBehaviour
{
	public int playerId;
}
