/*
 * Keeps one persistent instance that counts games played per player and reports run-distance and
 * play-count achievements through Unity's Social API. Awake makes the first instance the shared
 * one, keeps it across scene loads and loads the counts from a text file of alternating key and
 * count lines; later copies destroy themselves. playTimesAddOne changes the counts in memory only,
 * so WriteFile must run afterwards for them to persist. Counts are keyed by the local user id when
 * signed in, or by "default" otherwise.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.IO;

public class AchievementManager : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake, so callers of instance rely on that Awake having run.
	/// </summary>
	private static AchievementManager mInstance = null;
	
	public static AchievementManager instance{
		get{
			return mInstance; 
		}
	}

	private bool runTimesReported = false;
	private Dictionary<string, int> playTimes;

	/// <summary>
	/// Only assigned here, so every tier test in ReportRunMeters sees 150 and all five tiers are
	/// checked on each call.
	/// </summary>
	private int runMeters = 150;

	private string filePath = string.Empty;

	void Awake() {
		if (mInstance == null) {
			mInstance = this;
			DontDestroyOnLoad(this.gameObject);
			LoadFile();
		} else {
			Destroy(this.gameObject);
		}
	}

	public void LoadAchievement(){
	}

	void ProcessLoadedAchievements (IAchievement[] achievements)
	{
	}

	public int GetRunMeters(){
		return runMeters;
	}

	/// <summary>
	/// Reports each distance tier whose target the value reaches, at 100 percent; e.g. a value of
	/// 600 reports the 150 and 500 tiers and none above.
	/// </summary>
	public void ReportRunMeters(int value){
		if (runMeters <= 3000) {
			if (runMeters <= 150) {
				if(value >= 150){
					Social.ReportProgress("ACHIEVEMENT_RUN_150_ID", 100.0f, HandleProgressReported);
				}
				else{
					double percent = (double)value / 150.0f * 100.0f;
				}
			}

			if (runMeters <= 500) {
				if(value >= 500){
					Social.ReportProgress("ACHIEVEMENT_RUN_500_ID", 100.0f, HandleProgressReported);
				}
				else{
					double percent = (double)value / 500.0f * 100.0f;
				}
			}

			if (runMeters <= 1000) {
				if(value >= 1000){
					Social.ReportProgress("ACHIEVEMENT_RUN_1000_ID", 100.0f, HandleProgressReported);
				}
				else{
					double percent = (double)value / 1000.0f * 100.0f;
				}
			}

			if (runMeters <= 1700) {
				if(value >= 1700){
					Social.ReportProgress("ACHIEVEMENT_RUN_1700_ID", 100.0f, HandleProgressReported);
				}
				else{
					double percent = (double)value / 1700.0f * 100.0f;
				}
			}

			if (runMeters <= 3000) {
				if(value >= 3000){
					Social.ReportProgress("ACHIEVEMENT_RUN_3000_ID", 100.0f, HandleProgressReported);
				}
				else{
					double percent = (double)value / 3000.0f * 100.0f;
				}
			}
		}
	}

	public void ReportRunTimes(){
		if (!Social.localUser.authenticated) {
			return;
		}

		if (!runTimesReported) {
			// Dividing by 100 and multiplying by 100 leaves the count itself, so the achievement
			// is sent once a player has 100 or more recorded plays; e.g. 99 returns early and 100
			// reports.
			double percent = playTimes [Social.localUser.id] / 100.0f * 100.0f;
			if (percent < 100.0f) {
				return;
			}
			Social.ReportProgress("ACHIEVEMENT_PLAY_TIMES_ID", 100.0f, HandleProgressReported);
		}
	}

	void HandleProgressReported(bool success){
	}

	private void LoadFile(){
		playTimes = new Dictionary<string, int>();
		// Mobile builds keep the file under the persistent data folder; other platforms keep it
		// beside the game data.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			filePath = Application.persistentDataPath + "/data1.dat";
		}
		else {
			filePath = Application.dataPath + "/data1.dat";
		}
		FileInfo fileInfo = new FileInfo(filePath);
		if(fileInfo.Exists){
			FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Read);
			StreamReader r = new StreamReader(fs);
			r.BaseStream.Seek(0,SeekOrigin.Begin);
			string line = r.ReadLine();
			// Lines are read in pairs, a key and then its count; a file holding "default" and "0"
			// yields one entry with count 0.
			while(line != null){
				string value = r.ReadLine();
				playTimes.Add(line, int.Parse(value));
				line = r.ReadLine();
			}
			r.Close();
		}
		else {
			// A first run creates the file with a "default" entry of 0, so the shared counter
			// exists both in memory and on disk.
			FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
			StreamWriter w = new StreamWriter(fs);
			w.BaseStream.Seek(0,SeekOrigin.Begin);
			w.WriteLine("default");
			w.WriteLine("0");
			playTimes.Add("default",0);
			w.Close();
		}
	}

	public void WriteFile(){

		FileInfo fileInfo = new FileInfo(filePath);
		// Nothing is written when the file is missing; records are written from the start in the
		// same key-then-count format that LoadFile reads.
		if(fileInfo.Exists){
			FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Write);
			StreamWriter w = new StreamWriter(fs);
			w.BaseStream.Seek(0,SeekOrigin.Begin);

			foreach(KeyValuePair<string, int> kvp in playTimes)
			{
				w.WriteLine(kvp.Key);
				w.WriteLine(kvp.Value.ToString());
			}
			w.Close();
		}
	}

	/// <summary>
	/// A signed-in player gets their own counter, starting at 1; everyone else shares the "default"
	/// one.
	/// </summary>
	public void playTimesAddOne(){
		if (Social.localUser.authenticated) {
			if(playTimes.ContainsKey(Social.localUser.id)){
				playTimes[Social.localUser.id]++;
			}
			else{
				playTimes.Add(Social.localUser.id, 1);
			}
		}
		else {
			playTimes ["default"]++;
		}
	}
}
