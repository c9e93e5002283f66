using UnityEngine;

/// <summary>
/// Grows from 0.1 to 10 in steps of 0.3 per frame while fading out, then destroys itself; that
/// takes about 33 unpaused frames.
/// </summary>
public class GotGadgetEffect : MonoBehaviour 
{
	private float size = 0.1f;
	private bool gamePaused;
	
	// Set initial size and subscribe to pause events on awake
	void Awake () 
	{
		transform.localScale = new Vector3 ( size, size, size );

		//subscribe to game pause events 
		NotificationCentre.AddObserver ( this, "GameContinue" );
		NotificationCentre.AddObserver ( this, "GamePaused" );
	}

	void Update ()
	{ 
		//leave function if game paused
		if ( gamePaused ) return;

		//increase size and reduce alpha else destroy
		if ( size < 10f ) 
		{
			size += 0.3f;
			transform.localScale = new Vector3 ( size, size , size  );
			Color c = renderer.material.GetColor ( "_EmissiveColor" );
			// Alpha falls as 1 - size*0.1, so it reaches 0 when size is 10, which is also when the
			// object is destroyed.
			renderer.material.SetColor ( "_EmissiveColor", new Color ( c.r, c.g, c.b, 1f - ( size * 0.1f ) ) );
		}
		else
		{
			Destroy ( this.gameObject );
		}
	}

	public void GamePaused ()
	{
		gamePaused = true;
	}
	
	public void GameContinue ()
	{
		gamePaused = false;
	}
}
