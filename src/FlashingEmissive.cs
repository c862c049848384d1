using UnityEngine;



public class FlashingEmissive : MonoBehaviour {

	private float emission;
	public float floor = 0.3f;
	public float ceiling = 1.0f;
	
	// Use this for initialization
	void Start () {
		Renderer testRend = GetComponent<Renderer>();

	}
	
	// Update is called once per frame
	void Update () {
		// Reading renderer.material gives this object its own material copy, and the shader is
		// looked up again every frame.
		renderer.material.shader = Shader.Find("edsOutline");
		renderer.material.SetColor("_Emissive", Color.blue);
	}
}
