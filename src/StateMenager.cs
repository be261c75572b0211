/*
 * Holds the current game phase; the ChangeState RPC sets it by casting an integer.
 */
using UnityEngine;

public class StateMenager : MonoBehaviour {
	public enum States
	{
		StartingGame,
		WaitingForPlayers,
		PlayingGame,
		EndOfGame
	}

	public States GameState = States.StartingGame;

	[RPC]
	public void ChangeState (int state)
	{
		GameState = (States)state;
	}

}
