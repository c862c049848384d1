using UnityEngine;

/// <summary>
/// Casts a ray along forward and bounces it off layersToHit up to intAmountOfReflections times.
/// Draws the path with the LineRenderer and stuns players it hits.
/// </summary>
public class Lasers : MonoBehaviour {

	//Laser's on/off 
	public float fltLaserDuration = 2.0f; 
	public int intDelay = 5;
	public bool blnShowLaser = false;
	
	private float m_fltCurDelay = 0.0f;
	
	//Laser reflect stuff
	public LineRenderer lineRenderer;
	public Vector3 vctInDirection;
	public int intAmountOfReflections;
	private int m_intAmountOfPoints;
	
	//Which layers will the ray hit
	public LayerMask layersToHit;
	
	void Awake(){
		
		// A LineRenderer must be on the same object.
		lineRenderer = GetComponent<LineRenderer>();
	}
	// Use this for initialization
	void Start () {
		lineRenderer.enabled = true;
		
		//Start the boolean that we're going to use laser if on
		blnShowLaser = true;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
		//Keep track of how long the laser has been running
		m_fltCurDelay += Time.deltaTime;
		
		blnShowLaser = true;
		// The path is recomputed every frame, so moving objects and players are tracked.
		Reflect();
	}
	
	/// <summary>
	/// The clamp keeps at least one reflection, so zero or negative counts become 1. Every cast
	/// reaches at most 100 units.
	/// </summary>
	void Reflect(){
		
		//Limit the amount of times our laser can reflect
		intAmountOfReflections = Mathf.Clamp(intAmountOfReflections, 1, intAmountOfReflections);
		
		//Set our ray and beam from the start of the laser to its direction in a straight-forrward manner
		var ray = new Ray(transform.position, transform.forward);
		
		Debug.DrawRay(transform.position, transform.forward * 100, Color.blue);
		
		//Going to create a new line for every time the laser touches a new object
		// Vertex 0 is always the emitter, and each hit adds the next vertex, so a miss leaves no
		// old point behind.
		m_intAmountOfPoints = 1;
		lineRenderer.SetVertexCount(m_intAmountOfPoints);
		lineRenderer.SetPosition(0, transform.position);
		
		//count how many times index out of our reflections, starting at the beginning
		for(var indexPosition = 0; indexPosition <= intAmountOfReflections; indexPosition++){
			
			//We just did one reflection, let's reflect again. . .
			RaycastHit hit;
			// Index 0 records the first hit without advancing the ray. Index 1 therefore repeats
			// this cast, and that pass is where a player on the first segment gets stunned.
			if(indexPosition == 0){
				//If something gets hit
				if(Physics.Raycast(ray.origin, ray.direction, out hit, 100f, layersToHit)){
					//100 - max distance the raycast can check for hit results
					
					//Create new direction for the ray (angled bounce)
					vctInDirection = Vector3.Reflect(ray.direction, hit.normal);
					
					Debug.DrawRay(hit.point, hit.normal * 3, Color.red);
					
					//add a new row to the line renderer
					lineRenderer.SetVertexCount(m_intAmountOfPoints+=1);
					
					//Set first EYE position of our line renderer, based on LINECAST above, which is where our first reflection ends, or were our rays hits, effectively reflecting from one object, to wherever the ray hits object #2
					lineRenderer.SetPosition(indexPosition+1, hit.point);
				}
			} else {
				//Sphere cast would be good for more bullet-like shots, rather than straight rays
				if(Physics.Raycast(ray.origin, ray.direction, out hit, 100f, layersToHit)){ //check that we hit something, with the Raycast details
					
					// Objects tagged Player must carry a Movement component.
					if(hit.transform.gameObject.tag.Equals("Player")){
						hit.transform.GetComponent<Movement>().ActivatePlayerStun();
						Debug.Log("HIT PLAYER");
					} 
					//Do our Laser ray reflect math
					vctInDirection = Vector3.Reflect(ray.direction, hit.normal); //making a ray - getting new direction from the last 'hit' which was in ray.direction
					
					//Update the actual ray, that Raycast will be checking for, based on our new direction and the original hit data
					ray = new Ray(hit.point, vctInDirection); //remake our ray based on the direction - based on code we just wrote a few lines above, we made a ray of directions, in vctInDirection -- so we're saying that our updated ray is this position plus the direction, which we just got above with Vector3.Reflect
					
					//Debug code to see where our laser will go
					Debug.DrawRay(hit.point, hit.normal * 3, Color.red);
					// The ray now starts at the hit point, so the next pass casts the bounced
					// segment.
					Debug.DrawRay(hit.point, vctInDirection * 100, Color.magenta);
					
					// Pass 1 repeats the first cast, whose hit is already vertex 1, so pass n adds
					// and writes vertex n.
					if(indexPosition > 1){
						lineRenderer.SetVertexCount(m_intAmountOfPoints+=1);
						//Creates the next Row in the Line Renderer -- ongoing loop will create new as the ray hits new objects to reflect off
						lineRenderer.SetPosition(indexPosition, hit.point);
					}
				}
				
				
				
			}
			
		}
		
	}
}
