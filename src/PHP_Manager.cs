/*
 * Talks to a web server over HTTP GET requests to keep a shared high-score table and a per-player
 * gold balance. Start gives the device a persistent random hash in ObscuredPrefs and launches
 * ConnectToCloud. If the request to root_url succeeds, ConnectToCloud either uploads local gold
 * once through SaveGolds or downloads it through SyncGolds. SaveGolds chains into SyncGolds on
 * success, and SyncGolds falls back to SaveGolds with 5 when the server has no record.
 * GetTopScores refills the four parallel top_* arrays and asks the menu and drift UI to redraw;
 * SaveHighScore calls it after a post, and FixedUpdate repeats it on a timer while online.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class PHP_Manager : MonoBehaviour 
{
	public ObscuredString appkey;
	public ObscuredBool online;
	/// <summary>
	/// Counts up by 0.02 each fixed step; at 10 a fetch starts and it resets to 0, so each refresh
	/// waits 500 steps. Start sets it to 10 so the first online step fetches at once.
	/// </summary>
	ObscuredFloat refresh_rate;

	WWW data_post;
	ObscuredFloat progress;
	/// <summary>
	/// True while GetTopScores runs, so FixedUpdate does not start a second, overlapping fetch.
	/// </summary>
	bool fetching;

	public ObscuredString root_url;
	public ObscuredString save_php_url;
	public ObscuredString get_top_php_url;
	public ObscuredString save_stats_url;
	public ObscuredString get_stats_url;
	public ObscuredString playername;
	public ObscuredString playerdata;
	public ObscuredString hash_str;
	public ObscuredString player_name;
	/// <summary>
	/// Parallel arrays with the same index: entry i holds the file's text, its file name (used as
	/// hash), the player name and the score, all filled by GetTopScores.
	/// </summary>
	public ObscuredString[] top_scores;
	public ObscuredString[] top_hashes;
	public ObscuredString[] top_scores_name;
	public ObscuredInt[] top_scores_value;

	void Start () 
	{
		// When the stored hash is empty, a GUID in "N" format (32 hex digits, no dashes) becomes
		// this player's permanent server key.
		if(ObscuredPrefs.GetString("PlayerHashName") == string.Empty)
		{
			ObscuredPrefs.SetString("PlayerHashName", System.Guid.NewGuid().ToString("N"));
		}
		hash_str = ObscuredPrefs.GetString("PlayerHashName");
		player_name = ObscuredPrefs.GetString("PlayerName");
		refresh_rate = 10;
		StartCoroutine(ConnectToCloud());
	}

	public IEnumerator ConnectToCloud()
	{
		WWW connection = new WWW(root_url);
		yield return connection;

		// Only a reply with no error sets online; otherwise it stays false and FixedUpdate never
		// refreshes the table.
		if(connection.error == null)
		{
			print("Connected!");
			online = true;

			// SyncOldG is set to 1 only after SaveGolds succeeds, so until then local gold is
			// uploaded rather than replaced by the server's value.
			if(ObscuredPrefs.GetInt("SyncOldG") != 1)
			{
				print("Saving Golds!");
				StartCoroutine(SaveGolds(ObscuredPrefs.GetString("PlayerHashName"),ObscuredPrefs.GetInt("Gold").ToString("F0"),ObscuredPrefs.GetString("PlayerName")));
			}
			else
			{
				print("Sync Golds...");
				StartCoroutine(SyncGolds(ObscuredPrefs.GetString("PlayerHashName")));
			}
		}
	}

	public IEnumerator SaveHighScore(string name, string data)
	{
		bool ready = false;
		// The score qualifies if it beats any of the first 15 loaded values; e.g. values {900,
		// 500} and data "600" set ready at index 1. int.Parse throws on non-numeric data and ends
		// the coroutine.
		for(int i = 0; i < top_scores_value.Length;i ++)
		{
			if(int.Parse(data) > top_scores_value[i] && i < 15)
			{
				ready = true;
			}
		}

		// An empty table accepts any score.
		if(top_scores_value.Length == 0)
		{
			ready = true;
		}

		if(ready)
		{
			string last_hash = string.Empty;
			// With more than 15 entries, last_hash names the file holding the lowest score, sent
			// so the server can replace that entry; on a tie for lowest the last match wins. It is
			// cleared if the new score is below that lowest.
			if(top_scores_value.Length > 15)
			{
				int n = MinValue(top_scores_value);
				print(n);
				for(int i = 0; i < top_scores_value.Length;i ++)
				{
					if(top_scores_value[i] == n)
					{
						last_hash = top_hashes[i];
					}
				}
				if(int.Parse(data) < n)
				{
					last_hash = string.Empty;
				}
			}

			// Hash and name are URL-escaped; data, last_hash and appkey are appended as they are.
			string post_url = root_url +save_php_url+ "?hash=" + WWW.EscapeURL(hash_str) +"&name=" + WWW.EscapeURL(name) +"&data=" + data +"&last_hash=" + last_hash +"&appkey=" + appkey;

			progress = -1;
			// Post the URL to the site and create a download object to get the result.
			WWW data_post = new WWW(post_url);
			yield return data_post; // Wait until the download is done
			
			if(data_post.error != null) 
			{
				print("There was an error: " + data_post.error);
			} 
			else if(data_post.isDone)
			{
				print("Data Saved in -" + root_url + hash_str);
				// Reloads the table so the new entry shows up.
				StartCoroutine(GetTopScores());
			}
		}
	}

	public int MaxValue(ObscuredInt[] array)
	{
		// Reads array[0] first, so the array must be non-empty or this throws.
		int maxValue = array[0];
		for (int i=1; i<array.Length; i++)
		{
			if (array[i] > maxValue) maxValue = array[i];
		}
		return maxValue;
	}

	public int MinValue(ObscuredInt[] array)
	{
		// Seeds with the maximum and scans down; e.g. {7, 3, 9} seeds 9 and ends at 3. Needs a
		// non-empty array, as MaxValue does.
		int min_v = MaxValue(array);
		for (int i=0; i<array.Length; i++)
		{
			if (array[i] < min_v) min_v = array[i];
		}
		return min_v;
	}
	
	public IEnumerator GetTopScores()
	{
		fetching = true;
		string post_url = root_url +get_top_php_url;

		progress = -1;
		// Post the URL to the site and create a download object to get the result.
		WWW data_post = new WWW(post_url);
		yield return data_post; // Wait until the download is done
		
		if(data_post.error != null) 
		{
			print("There was an error: " + data_post.error);
		} 
		else if(data_post.isDone)
		{
			// The reply lists one file name per line; the last split piece, after the final
			// newline, is dropped, so "a\nb\n" gives two entries.
			string[] files = data_post.text.Split('\n');
			top_scores = new ObscuredString[files.Length-1];
			top_scores_name = new ObscuredString[top_scores.Length];
			top_scores_value = new ObscuredInt[top_scores.Length];
			top_hashes = new ObscuredString[top_scores.Length];
			for(int i = 0; i < top_scores.Length; i ++)
			{
				top_scores[i] = files[i];
				// The file name is kept as the entry's hash before top_scores[i] is overwritten
				// with the file's text.
				top_hashes[i] = top_scores[i];
				// Files load one after another; each should read "name,score". On a failed fetch
				// the entry keeps its file name and its score stays 0.
				WWW data_file = new WWW(root_url+ "/top_scores/" + top_scores[i]);
				yield return data_file;
				if(data_file.error == null)
				{
					top_scores[i] = data_file.text;
					top_scores_name[i] = (top_scores[i].Split(',')[0]);
					top_scores_value[i] = int.Parse(top_scores[i].Split(',')[1]);
				}
			}

			// UI is redrawn only after every entry has been tried.
			if(FindObjectOfType<DriftScore>() != null)
			{
				FindObjectOfType<DriftScore>().ResetTop5();
			}

			if(FindObjectOfType<MenuNew>() != null)
			{
				FindObjectOfType<MenuNew>().ResetHighScores();
			}
		}
		// Reset on the error path too, so the timer can start the next fetch.
		fetching = false;
	}

	public IEnumerator SaveGolds(string hash ,string data, string p_name)
	{
		string post_url = root_url +save_stats_url+ "?hash=" + WWW.EscapeURL(hash) +"&name=" + WWW.EscapeURL(p_name) +"&golds=" + data +"&appkey=" + appkey;

		// Post the URL to the site and create a download object to get the result.
		WWW data_post = new WWW(post_url);
		yield return data_post; // Wait until the download is done
		
		if(data_post.error != null) 
		{
			print("There was an error: " + data_post.error);
		} 
		else if(data_post.isDone)
		{
			print("Golds Saved!");
			// SyncOldG is written only after success, so a failed upload is tried again on the
			// next launch.
			StartCoroutine(SyncGolds(ObscuredPrefs.GetString("PlayerHashName")));
			ObscuredPrefs.SetInt("SyncOldG",1);
		}
	}

	public IEnumerator SyncGolds(string hash)
	{
		string post_url = root_url +get_stats_url+ "?hash=" + WWW.EscapeURL(hash)+"&appkey="+appkey;
		WWW data = new WWW(post_url);
		yield return data;

		if(data.error != null) 
		{
			print("There was an error: " + data.error);
		} 
		else if(data.isDone)
		{
			// An empty reply means the server has no record: one is created with 5 gold, and
			// SaveGolds then reads it back through SyncGolds.
			if(data.text.Length > 0)
			{
				// Takes the second colon-separated field; e.g. "gold:120" stores 120.
				int gold = int.Parse(data.text.Split(':')[1]);
				ObscuredPrefs.SetInt("Gold",gold);
				if(FindObjectOfType<MenuNew>() != null)
				{
					FindObjectOfType<MenuNew>().ResetStats();
				}
				print("Golds Loaded:" + gold.ToString());
			}
			else
			{
				StartCoroutine(SaveGolds(ObscuredPrefs.GetString("PlayerHashName"),"5",ObscuredPrefs.GetString("PlayerName")));
				print("Save Not Found!");
			}
		}
	}

	void FixedUpdate()
	{
		if(data_post != null && !data_post.isDone && progress != data_post.progress)
		{
			progress = data_post.progress;
		}

		if(online)
		{
			if(refresh_rate < 10)
			{
				refresh_rate += 0.02f;
			}
			else if(!fetching)
			{
				refresh_rate = 0;
				StartCoroutine(GetTopScores());
			}
		}
	}
}
