/*
 * Makes a sprite's alpha pulse between opaque and clear, with each half taking half a second, and
 * destroys its GameObject ten seconds after Awake. Start begins the fade-out, and Update switches
 * between the two phases, with the end of one phase starting the other.
 */
using UnityEngine;

[AddComponentMenu("Sample")]
public class FadeTest : MonoBehaviour
{
	private const float timeItTakesToFade = 0.5f;
	
	private exSprite sprite;
	private float time = 10.0f;
	private float fadeValue = 1.0f;
	private float currentTime;
	private bool isFading = false;
	private bool isAppearing = false;

	void Start ()
	{
		// Update writes to this sprite every frame, so the GameObject must carry an exSprite.
		sprite = this.gameObject.GetComponent<exSprite>();
		StartFade();
	}
	
	void Awake ()
	{
		// Awake runs before Start, so the ten-second lifetime starts counting when the object
		// loads.
		Destroy(this.gameObject, time);
	}
	
	void Update ()
	{
	
		if(isFading == true)
		{
			currentTime += Time.deltaTime;
			
			if(currentTime <= timeItTakesToFade)
			{
			
				// Halfway through, with currentTime at 0.25, alpha is 1 - 0.25 / 0.5 = 0.5. RGB is
				// forced to white, which replaces any tint.
				fadeValue = 1.0f - (currentTime / timeItTakesToFade);
				sprite.color = new Color(1.0f,1.0f,1.0f,fadeValue);		
			
			}
			else
			{
			
				isFading = false;
				// The appear block runs later in this same Update, so the fade-in already advances
				// by this frame's deltaTime.
				StartAppear();
						
			}
		
		}

		if(isAppearing == true)
		{
			currentTime += Time.deltaTime;
			
			if(currentTime <= timeItTakesToFade)
			{
			
				fadeValue = currentTime / timeItTakesToFade;
				sprite.color = new Color(1.0f,1.0f,1.0f,fadeValue);		
			
			}
			else
			{
			
				isAppearing = false;
				StartFade();
							
			}
		
		}		
	
	}

	void StartFade()
	{
	
		currentTime = 0.0f;
		isFading = true;

	}

	void StartAppear()
	{
	
		currentTime = 0.0f;
		isAppearing = true;
			
	}	
}
