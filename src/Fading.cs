using UnityEngine;


public class Fading : MonoBehaviour {
	public Texture2D fadeOutTexture;         //The texture that will overlay the screen. This can be a black image or a loading graphic
	public float fadeOutSpeed = 0.3f;				//The fading speed must be publicfloat
	public float fadeInSpeed = 0.8f;	
	
	private int drawDepth = -1000;          //The texture's order in the draw hierarchy: a low number means it renders on top

	private float alpha = 1.0f;             //The texture's alpha value between 0 and 1
	private int fadeDir = -1;               //The direction to fade: in = -1 or out = 1
	private float fadeSpeed;
	
	/// <summary>
	/// fadeSpeed is the duration in seconds of a full fade: with 0.8, alpha goes from 1 to 0 in 0.8
	/// s. OnGUI runs for each GUI event, so alpha advances only on the frame's Repaint.
	/// </summary>
	void OnGUI() {
        //Fade the level in or out depending on the fade direction
        if (Event.current.type == EventType.Repaint)
            alpha += fadeDir * (Time.deltaTime / fadeSpeed);

		//Force (clamp) the number between 0 and 1 because GUI.color uses alpha values between 0 and 1
		alpha = Mathf.Clamp01(alpha);   
		
		//Set color of our GUI (in this case our texture). All color values remain the same & the Alpha is set to the alpha variable
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		
		//Make sure the texture is drawn on top of everything else
		GUI.depth = drawDepth;
		
		//Draw the texture to fit the entire screen area
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
	}

    //Sets fadeDir to the direction parameter making the scene fade in if -1 and out if 1
    public float BeginFade(int direction) 
	{
		fadeDir = direction;
		// The value returned is that fade duration, 0.8 s in or 0.3 s out by default.
		fadeSpeed = (direction == -1) ? fadeInSpeed : fadeOutSpeed;
		return fadeSpeed;
	}
}
