/*
 * Holds a planet's units, owner and growth. UnitIncome adds 1 + bonus units every unitsIncome
 * seconds while the game is being played. When a NetworkManager exists, only the host grows
 * planets, and only for owner IDs below numOfPlayers. Without one, the lookup in Awake throws,
 * networkEnabled turns false, and owners below 5 grow.
 */
using UnityEngine;
using System.Collections;

public class PlanetProperties : MonoBehaviour {
	
	[SerializeField]
	public int unitsCount = 10;
	public float unitsIncome = 2.0f;
	[SerializeField]
	public byte ownerID;
	public int bonus;
	private int timeEnd;
	[SerializeField]
	public string planetName;
	
	StateMenager state;

	NetworkManager _networkM;

	bool networkEnabled = true;
	
	private IEnumerator UnitIncome(){		
		while(state.GameState != StateMenager.States.EndOfGame){
			
			if(networkEnabled == true){
				if(this.ownerID < _networkM.numOfPlayers && Network.isServer && state.GameState == StateMenager.States.PlayingGame){
					this.unitsCount += 1 + bonus;
				}
			}else{
				if(this.ownerID < 5 && state.GameState == StateMenager.States.PlayingGame){
					this.unitsCount += 1 + bonus;
				}
			}
			
			yield return new WaitForSeconds(unitsIncome);
		}
	}

	private IEnumerator Bonus(){
		while(timeEnd > 0){
			timeEnd--;
			yield return new WaitForSeconds(1.0f);
		}
		
		if(timeEnd <= 0){
			bonus = 0;
		}
		
		StopCoroutine("Bonus");
	}
	
	public void StartBonus(int s){
		timeEnd = s;
		// Example: StartBonus(35) adds 3 extra units per tick for about 35 seconds.
		bonus = s / 10;
		Debug.Log(s + " " + (s / 10));
		StartCoroutine("Bonus");
	}

	void Awake(){		
		state = GameObject.Find(Helper.Container.StateManager.ToString()).GetComponent<StateMenager>();
		try{
			_networkM =  GameObject.Find(Helper.Container.NetworkManager.ToString()).GetComponent<NetworkManager>();		
		}catch{
			networkEnabled = false;
		}
	}

	public void Start () {
		StartCoroutine("UnitIncome", true);
	}
}
