/*
 * After each render, sums the red, green and blue of every pixel in colorDetector's screen
 * rectangle; each frame, logs a direction when a channel total equals one fixed value.
 */
using UnityEngine;

public class ColorCamera : MonoBehaviour
{

	public Camera colorDetector;

	public float Red;

	public float Blue;

	public float Green;

	void Start ()
	{
	
	}

	void OnPostRender()
	{
		ColorAmount ();
	}

	void Update ()
	{
		GravitySwitch ();
	}

	void ColorAmount()
	{
		Red = 0f;
		Blue = 0f;
		Green = 0f;
		Rect rect = colorDetector.pixelRect;
		Texture2D image = new Texture2D ((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		// ReadPixels copies from the active render target, so this runs in OnPostRender once the
		// frame is drawn.
		image.ReadPixels(rect,0,0);
		image.Apply();
		Color[] pix = image.GetPixels();
		// A new texture every render, so it is freed once read.
		Destroy(image);
		for(int i =0; i < pix.Length; i++)
		{
			Red += pix[i].r;
			Green += pix[i].g;
			Blue += pix[i].b;
		}
	}

	void GravitySwitch()
	{
		if (Red == 76636.91f)
			Debug.Log ("Up");
		if (Blue == 76636.91f)
			Debug.Log ("Down");
		if (Green == 76636.91f)
			Debug.Log ("Left");
	}
}
