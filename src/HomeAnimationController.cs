/*
 * Drives the home screen animation from one Animation component. At Awake it loops the logo clip
 * and the four monkey clips on layer 1. It limits each clip to its own transforms so they can run
 * side by side. It then starts a coroutine that keeps blending monkey clips in at random.
 */
using UnityEngine;
using System.Collections;

public class HomeAnimationController : MonoBehaviour {
	
	private Animation anim;
	private AnimationState[] animMonkeys;
	
	public Transform redMonkey;
	public Transform yellowMonkey;
	public Transform grayMonkey;
	public Transform blueMonkey;
	
	public Transform[] logo;
	
	public System.Func<float>[] actions;

	void Awake(){

		anim = gameObject.animation;
		SetupAnimations();
	}
	
	void SetupAnimations(){
		// Start animation
		AnimationState animState = anim["INTRO-LOGO"];
		animState.wrapMode = WrapMode.Loop;
        
		animState.layer = 1;

		//Logo
		foreach(Transform t in logo) {
			// Mixing transforms limit a clip to the listed transforms, so the logo clip leaves the
			// monkeys free for their own clips.
			animState.AddMixingTransform(t);
		}
		
		//Normal anim monkeys
		animMonkeys = new AnimationState[4];
		//Yellow
		animMonkeys[0] = anim["INTRO-AMARELO"];
		anim["INTRO-AMARELO"].wrapMode = WrapMode.Loop;
		//All children
		Transform[] childrens = yellowMonkey.GetComponentsInChildren<Transform>();
		for(int i=0; i<childrens.Length; i++){
			animMonkeys[0].AddMixingTransform(childrens[i]);
		}
		
		//Red
		animMonkeys[1] = anim["INTRO-VERMELHO"];
		anim["INTRO-VERMELHO"].wrapMode = WrapMode.Loop;
		//All children
		childrens = redMonkey.GetComponentsInChildren<Transform>();
		for(int i=0; i<childrens.Length; i++){
			animMonkeys[1].AddMixingTransform(childrens[i]);
		}
		anim["INTRO-VERMELHO"].wrapMode = WrapMode.Loop;
		
		//Gray
		animMonkeys[2] = anim["INTRO-CINZA"];
		anim["INTRO-CINZA"].wrapMode = WrapMode.Loop;
		//All children
		childrens = grayMonkey.GetComponentsInChildren<Transform>();
		for(int i=0; i<childrens.Length; i++){
			animMonkeys[2].AddMixingTransform(childrens[i]);
		}
		
		//Blue
		animMonkeys[3] = anim["INTRO-AZUL"];
		anim["INTRO-AZUL"].wrapMode = WrapMode.Loop;
		//All children
		childrens = blueMonkey.GetComponentsInChildren<Transform>();
		for(int i=0; i<childrens.Length; i++){
			animMonkeys[3].AddMixingTransform(childrens[i]);
		}

		anim.Play("INTRO-AZUL");
		
		// Slots 0 to 3 hold yellow, red, gray and blue, and all of them share layer 1 with the
		// logo clip.
		animMonkeys[0].layer = 1;
		animMonkeys[1].layer = 1;
		animMonkeys[2].layer = 1;
		animMonkeys[3].layer = 1;
		
		anim.Play(animState.name);
		
		//Blend Monkeys
		anim.Blend("INTRO-CINZA");
		// PingPong plays the fruit clip forward and then backward instead of restarting it.
		anim["INTRO-FRUTAS"].wrapMode = WrapMode.PingPong;
		anim.Blend("INTRO-FRUTAS");
		
		// Start Monkey animation
		StartCoroutine("StartMonkeyAnim", 0);
	}
	
	/// <summary>
	/// Stops the given clip after waiting the given number of seconds.
	/// </summary>
	IEnumerator StopAnim(AnimationState animState, float seconds){
		yield return new WaitForSeconds(seconds);
		anim.Stop(animState.name);
	}
	
	IEnumerator StartMonkeyAnim(int index){
		// The red clip is blended on every pass, whatever index is chosen.
		anim.Blend(anim["INTRO-VERMELHO"].name);
		anim.Blend(animMonkeys[index].name);
		// Waits a quarter of the chosen clip's length: a 2 s clip gives 0.5 s before the next
		// pick.
		yield return new WaitForSeconds(animMonkeys[index].length/4);
		// Integer Random.Range excludes the upper bound, so next is 0 to 3 and may repeat the
		// current index.
		int next = Random.Range(0, animMonkeys.Length);
		// Each pass starts the next one itself, so the chain keeps going until the coroutine is
		// stopped or the object is destroyed.
		StartCoroutine("StartMonkeyAnim", next);
	}
}
