using UnityEngine;
using System.Collections;

public class MyFade : MonoBehaviour {

	//Object that holds the screen fade
	[HideInInspector]
	public GameObject painFadeObj;

	/// <summary>
	/// Runs on every enable, fading this object from opaque black to clear over two seconds.
	/// </summary>
	void OnEnable()  {
		//Use this GameObject to contain our texture
		painFadeObj = gameObject;

		//Call a function to Fade to black
		FadeIn(Color.black,2f);
	}

	public void FadeIn(Color color, float fadeLength){
		
		//Create our texture
		Texture2D tex = new Texture2D(1,1);
		tex.SetPixel (0,0,color);
		tex.Apply();
		
		//Add the component to display the image and set its texture.
		painFadeObj.layer = 14;
		painFadeObj.AddComponent<GUITexture>();
		painFadeObj.transform.position = new Vector3(0.5f, 0.5f, 1000);
		painFadeObj.GetComponent<GUITexture>().texture = tex;
		
		//Call the function to fade the image out
		StartCoroutine(DoFade(fadeLength, true));
	}

	/// <summary>
	/// Tints pixel (0,0) of the caller's texture and fades from color.a down to zero. That DoFade
	/// overload ignores destroyTexture and destroys this GameObject when done.
	/// </summary>
	public void FadeIn(Color color, Texture2D fadeTexture, float fadeLength){
		//Set the pixel of our texture to color
		fadeTexture.SetPixel (0,0,color);
		fadeTexture.Apply();
		
		//Add the component to display the image and set its texture.
		painFadeObj.layer = 14;
		painFadeObj.AddComponent<GUITexture>();
		painFadeObj.transform.position = new Vector3(0.5f, 0.5f, 1000);
		painFadeObj.GetComponent<GUITexture>().texture = fadeTexture;
		
		//Call the function to fade the image out
		StartCoroutine(DoFade(fadeLength, true, color.a));
	}

	/// <summary>
	/// Ends by deactivating the object, while the alpha overload below destroys it instead.
	/// </summary>
	IEnumerator DoFade(float fadeLength, bool destroyTexture){
		//Set the inital value of the Color Fade Vector's W component to 0
		Vector4 tempColorVec = GetComponent<GUITexture>().color;
		tempColorVec.w = 0;
		GetComponent<GUITexture>().color = tempColorVec;
		//Declare a varaible to house our timer
		float timer = 0.0f;
		
		//Perform a while loop to fade out the alpha tint
		while(timer < fadeLength){
			
			//Count the time that has passed since the last loop
			timer += Time.deltaTime;

			//Apply the change in alpha to our guiTexture2D's Color Vector's w component
			tempColorVec.w = Mathf.InverseLerp(fadeLength, 0, timer);
			// InverseLerp(fadeLength, 0, timer) is 1 - timer/fadeLength clamped to 0..1, so a fade
			// of 2 with timer 0.5 gives 0.75.
			GetComponent<GUITexture>().color = tempColorVec;
			
			// The timer uses scaled deltaTime, so the fade stops advancing while Time.timeScale is
			// 0.
			yield return 0;
		}

		if(destroyTexture)
		{
			//Destroy the texture we created
			Destroy(GetComponent<GUITexture>().texture);
		}
		
		//Once we've finished the loop, deactivate the object so it can be reused
		gameObject.SetActive(false);
	}

	//Some other overrides of the DoFade function
	IEnumerator DoFade(float fadeLength, bool destroyTexture, float alpha){
		
		//Set the inital value of the Color Fade Vector's W component to 0
		Color tempColor = GetComponent<GUITexture>().color;
		tempColor.a = 0;
		GetComponent<GUITexture>().color = tempColor;
		
		//clamp the alpha value between 0 and 1
		alpha = Mathf.Clamp01 (alpha);
		
		//Declare a varaible to house our timer
		float timer = 0.0f;
		
		//Perform a while loop to fade out the alpha tint
		while(timer < fadeLength){
			
			//Count the time that has passed since the last loop
			timer += Time.deltaTime;
			
			//Apply the change in alpha to our guiTexture2D's Color Vector's w component
			tempColor.a = Mathf.InverseLerp(fadeLength, 0, timer) * alpha;
			// The start alpha scales the fade, so alpha 0.5 halfway through gives 0.25.
			GetComponent<GUITexture>().color = tempColor;
			
			yield return 0;
		}
		//Once we've finished the loop, we no longer need the object so destroy it.
		Destroy(gameObject);
	}
}
