using UnityEngine;

public class AudioRealtime : MonoBehaviour {

	public Type type;

	private AudioSource music;
	// Use this for initialization
	void Start () {
		music = this.gameObject.GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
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
