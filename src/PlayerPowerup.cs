using UnityEngine;

/// <summary>
/// E spends the held power-up once. The laser stun targets the nearest other player inside a
/// forward cone and stuns them only if the ray reaches them unobstructed.
/// </summary>
public class PlayerPowerup : MonoBehaviour {
	
	public float laserStunRange = 75;
	public enumPowerups enumSelectedObject;
	public GameObject[] playersInScene;

	public enum enumPowerups
	{
		laserstun,
		boost,
		noPowerup
	}
	
	// Use this for initialization
	void Start () {
		playersInScene = GameObject.FindGameObjectsWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.E))
		{
			switch(enumSelectedObject)
			{
			case enumPowerups.boost:
				GetComponent<Movement>().ActivatePlayerBoost();
				enumSelectedObject = enumPowerups.noPowerup;
				break;
			case enumPowerups.laserstun:
				StunClosestPlayer();
				enumSelectedObject = enumPowerups.noPowerup;
				break;
			}
		}
	}
	
	public void GivePowerUp(enumPowerups powerupType)
	{
		enumSelectedObject = powerupType;
	}
	
	private void StunClosestPlayer()
	{
		// Taken again here: in a network game the other players spawn after this one.
		playersInScene = GameObject.FindGameObjectsWithTag("Player");
		// With no one inside the cone there is no target, and the stun is spent on nothing.
		GameObject targetPlayer = null;
		Vector3 dirToPlayer = Vector3.zero;
		// Only players closer than 100 can be picked, and the 75-unit raycast limits hits further.
		float distToPlayer = 100f;
		
		if(playersInScene == null)
		{
			playersInScene = GameObject.FindGameObjectsWithTag("Player");
		}
		
		foreach(GameObject player in playersInScene)
		{
			if(player.transform != this.transform)
			{
				dirToPlayer = (player.transform.position - transform.position).normalized;
				
				// Within facing range
				if(Vector3.Dot(dirToPlayer, transform.forward) > 0.65)
				{
					float tempdist = Vector3.Distance(transform.position, player.transform.position);
					
					if(tempdist < distToPlayer)
					{
						targetPlayer = player;
						distToPlayer = tempdist;
					}
					else
					{
						Debug.Log(player.name + " further");
					}
				}
			}
		}
		
		if(targetPlayer == null)
		{
			return;
		}
		
		dirToPlayer = (targetPlayer.transform.position - transform.position).normalized;
		
		Ray ray = new Ray(transform.position, dirToPlayer);
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, laserStunRange ))
		{
			// The first thing hit must be the target itself; anything in between blocks the stun.
			if(hit.transform == targetPlayer.transform)
			{
				// In a network game the target's owner runs the stun: a copy takes its state from it.
				if(Network.isClient || Network.isServer)
					targetPlayer.networkView.RPC("ActivatePlayerStun", RPCMode.All);
				else
					targetPlayer.GetComponent<Movement>().ActivatePlayerStun();
				
				Debug.Log(targetPlayer.name + " hit at: " + targetPlayer.transform.position);
				Debug.DrawLine(ray.origin, hit.point);
			}
			else
			{
				Debug.Log(targetPlayer.name + " blocked by " + hit.transform.name);
			}
		}
		
	}
}
