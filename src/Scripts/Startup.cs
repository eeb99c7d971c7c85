/*
 * Keeps this object alive across the scene load and loads the scene named "scene" asynchronously
 * after two frames. Until loading finishes, it draws a black screen overlay with a centered
 * loading icon; then the overlay fades out and the object removes itself.
 */
using UnityEngine;
using System.Collections;

public class Startup : MonoBehaviour {
	
	public Texture whitePixel;
	public Texture LoadingIcon;
	
	private bool DoStartupFade;
	/// <summary>
	/// Starts at 1.5, but the first fade step clamps it to 1, so the visible fade lasts about one
	/// second.
	/// </summary>
	private float StartupFade = 1.5f;
	
	private float LoadProgress;
	
	void Start(){
		DontDestroyOnLoad(gameObject);
		StartCoroutine( LoadScene() );
	}
	IEnumerator LoadScene(){
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("scene");
		while( !asyncLoad.isDone ){
			LoadProgress = asyncLoad.progress;
			yield return new WaitForEndOfFrame();
		}
		
		DoStartupFade = true;
		
	}
	
	void Update(){

		if( DoStartupFade ){
			if( StartupFade > 0 ){
				StartupFade = Mathf.Clamp01( StartupFade - Time.deltaTime );
			}else{
				DestroyImmediate( gameObject );
			}
		}

	}
	
	
	void OnGUI() {
        
		// The very low depth draws this GUI above other OnGUI layers.
		GUI.depth = -99999;
		
		if( StartupFade > 0 ){
			GUI.color = new Color( 0 , 0 , 0 , StartupFade);
			GUI.DrawTexture( new Rect( 0 , 0 , Screen.width , Screen.height ) , whitePixel , ScaleMode.StretchToFill );
        }
		
		if( !DoStartupFade ){
			GUI.color = new Color(1, 1 , 1 , 1 );
			GUI.DrawTexture( new Rect( Screen.width*0.5f - LoadingIcon.width*0.5f , Screen.height*0.5f - LoadingIcon.height*0.5f , LoadingIcon.width , LoadingIcon.height ) , LoadingIcon , ScaleMode.StretchToFill );
        }
		
	}
	
}
