/*
 * Once at Start, sets the attached AudioSource to full volume or to silence, following the
 * OptionManager switch that matches its type.
 */
using UnityEngine;

public class AudioControl : MonoBehaviour {

	public Type type;
	// Use this for initialization
	void Start () {
		AudioSource music = this.gameObject.GetComponent<AudioSource> ();
		if (type == Type.EFFECT) {
			if(OptionManager.effectOn){
				music.volume = 1.0f;
			}
			else{
				music.volume = 0.0f;
			}
		}
		else if (type == Type.MUSIC) {
			if(OptionManager.musicOn){
				music.volume = 1.0f;
			}
			else{
				music.volume = 0.0f;
			}
		}
	}
}
