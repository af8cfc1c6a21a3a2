/*
 * Checks a remote version file against the version saved in PlayerPrefs and, when they differ,
 * downloads every file in its prefabs list into a local folder before loading scene 1.
 * DownloadVersionFile reads the version file, then StartDownload runs either at once on Wi-Fi or
 * after the user accepts an alert. StartDownload clears old copies and starts DownloadFiles on a
 * worker thread. That thread and Update share plain fields: the thread writes progress, index and
 * completion or failure flags, and Update shows them on the progress bar, saves the version, moves
 * on or raises alerts.
 */
using UnityEngine;
using System.Collections;

using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;

public class AssetBundleDownloader : MonoBehaviour   {
	
	public UIProgressBar curProgress;
	public UISprite loadingRunner;
	public UILabel curProgressLabel;
	/// <summary>
	/// Filled from the prefabs entry of the version file; these names become the download list.
	/// </summary>
	List<string> prefabFiles = new List<string> ();
	List<string> sceneFiles = new List<string> ();
	/// <summary>
	/// Files still to fetch; the worker thread takes and removes entries from the end.
	/// </summary>
	List<string> leftDownloadFiles = new List<string> ();
	string configFileName = "version.txt";
	/// <summary>
	/// Newlines in the version file are replaced with this so the parsers can split it into
	/// entries.
	/// </summary>
	string splitChar = "@";
	int AssetCount = 0;
	/// <summary>
	/// Fraction from 0 to 1 of the current file, written by the worker thread and read by Update.
	/// </summary>
	private float dProgress = 0;
	/// <summary>
	/// 1-based position of the file being handled; with 5 files and 5 left it is 1.
	/// </summary>
	int DownloadIndex = 1;
	string LocalSavePath = string.Empty;
	string serverVersion=string.Empty;
	private int _mod=1;
	private bool bStartDownload;
	/// <summary>
	/// Set by DidDownload when the list empties; Update then saves the version and loads the next
	/// scene.
	/// </summary>
	private bool bCheckedVersion;
	private bool downloadFailed;
	/// <summary>
	/// While true, CheckNetwork raises no further alert; StartDownload clears it.
	/// </summary>
	bool popedAlert = false;
	private bool _stopAnimate=false;	
	private Thread downloadThread = null;
	private string writingFilePath = string.Empty;
	
	
	void Awake(){
		Intance=this;
	}
	
	void Start () {
		bCheckedVersion = false;
		CheckVersion ();
	}

	void Update(){
		// Nothing shows and the network is not polled until StartDownload has run.
		if(!bStartDownload)return;
		
		curProgress.value = dProgress;
		
		// Progress is reset to 0 at the start of each file, so a value near zero shows the
		// checking text instead of a percentage.
		if (dProgress > 0.0001f) {
			curProgressLabel.text = "共" + AssetCount + "个文件，当前第" + DownloadIndex + "个" +( int)(curProgress.value * 100 )+ "%";
		} else {
			curProgressLabel.text = "共" + AssetCount + "个文件，正在检查第" + DownloadIndex + "个";
		}


		if(bCheckedVersion){//下载完毕
			// The version is saved only after every file is done, so a run that stops early starts
			// the download again on the next launch.
			PlayerPrefs.SetString(Const.AssetBundleVersionKey,serverVersion);
			DidCheckVersion ();
			bCheckedVersion = false;
		}

		// The worker thread only sets this flag; the alert is raised here on the main thread, and
		// setting popedAlert stops CheckNetwork from adding a second alert.
		if(downloadFailed){
			downloadFailed = false;
			popedAlert = true;
			DidCheckVersionFailed();
		}
		
		if (Time.frameCount % 5 == 0){//5帧检查一次网络
			CheckNetwork();
		}
	}

		
	IEnumerator Animate(){
		while(!_stopAnimate){
			yield return new WaitForSeconds(1f / 12);
			// Cycles 1 to 6 and back to 1, for example (6 % 6) + 1 = 1, at about 12 sprite changes
			// a second.
			_mod=(_mod % 6)+1;
			loadingRunner.spriteName="loading"+_mod;
			yield return 0;
		}
	}


	void CheckVersion (){
		StartCoroutine (DownloadVersionFile());
	}



	/// <summary>
	/// Downloads the whole version file and turns its lines into "@"-separated entries. For
	/// example, "version=3\nprefabs={a,b}" becomes "version=3@prefabs={a,b}".
	/// </summary>
	IEnumerator DownloadVersionFile (){
		using (WWW asset = new WWW(Util.RemoteAssetURL(configFileName))) {

			yield return asset;

			if (asset.error == null) {
				
				MemoryStream stream=new MemoryStream(asset.bytes);
				StreamReader reader=new StreamReader(stream);
				string temp=reader.ReadToEnd();
				string result=temp.Replace("\n",splitChar);
				Debug.Log("reader: "+result);

				serverVersion=GetVersion(result);
				ReadPrefabs(result);
				string clientVersionString = PlayerPrefs.GetString(Const.AssetBundleVersionKey);
				
				// Any difference starts a download, including an empty saved value on first run.
				if (!serverVersion.Equals(clientVersionString)) {//有新版本

					leftDownloadFiles.Clear();
					leftDownloadFiles.AddRange(prefabFiles);
					if(Util.IsWifi){
						StartDownload();
					}else{
						GameAttribute.ShowAlert(StringManager.Instance.stringMapper.download_asset, StringManager.Instance.stringMapper.confirm, 
						                        new EventDelegate(this.StartDownload),
						                        new EventDelegate(this.CancelDownload));
					}
					
				}
				else{//没有更新
					DidCheckVersion();
				}
			} else {
				
				Debug.LogError(asset.error);
				DidCheckVersionFailed();
			}
		}

	}
	
	/// <summary>
	/// Creates the save folder, deletes local copies of the files to fetch, and starts the worker
	/// thread and the loading animation.
	/// </summary>
	private void StartDownload(){		

		LocalSavePath=Util.LocalAssetBundlePath(string.Empty);
		CreateDirectory(LocalSavePath);

		ClearCach(leftDownloadFiles);
		
		AssetCount = leftDownloadFiles.Count;
		bStartDownload = true;
		popedAlert = false;
		
		downloadThread=new Thread(new ParameterizedThreadStart(DownloadFiles));

		downloadThread.Start(leftDownloadFiles);
		StartCoroutine(Animate());
		
	}
	
	/// <summary>
	/// Starts a download only if StartDownload has not run yet; otherwise it does nothing.
	/// </summary>
	private void ContinueDownload(){
		if (bStartDownload) return;
		StartDownload();
	}

	/// <summary>
	/// Stops the worker thread and quits the application.
	/// </summary>
	private void CancelDownload(){	

		if(	downloadThread!=null)
			downloadThread.Abort();

		Application.Quit();

	}
	
	/// <summary>
	/// With no network, both alert buttons quit. On a network other than Wi-Fi, the user can
	/// continue or quit.
	/// </summary>
	private void CheckNetwork() {
		if (popedAlert) return;
		if (!Util.NetAvailable || !Util.IsWifi) {
			popedAlert = true;
			if(!Util.NetAvailable){
				GameAttribute.ShowAlert(StringManager.Instance.stringMapper.download_asset_net_error, StringManager.Instance.stringMapper.confirm, 
				                        new EventDelegate(this.CancelDownload),
				                        new EventDelegate(this.CancelDownload));
			}else{
				GameAttribute.ShowAlert(StringManager.Instance.stringMapper.download_asset, StringManager.Instance.stringMapper.confirm, 
				                        new EventDelegate(this.ContinueDownload),
				                        new EventDelegate(this.CancelDownload));
			}

		}
	}

	public static AssetBundleDownloader Intance=null;


	/// <summary>
	/// Runs on the worker thread. For each file from the end of the list it sends a request. It
	/// skips the file if the local size equals ContentLength; otherwise it overwrites the file in 1
	/// KB chunks, setting dProgress to bytes read / length, so 1024 of 3072 bytes gives about 0.33.
	/// Any exception ends the loop and leaves the rest of the list in place.
	/// </summary>
	void DownloadFiles (object obj=null) {

		try {
			while(leftDownloadFiles.Count>0){
				string file = leftDownloadFiles[leftDownloadFiles.Count-1];

				writingFilePath=LocalSavePath+file;
				Debug.Log("save filePath :"+writingFilePath);

				// -1 means there is no local file; the >= 0 test below keeps it from matching a
				// ContentLength of -1.
				long startPosition=-1;

				if(File.Exists(writingFilePath)){

				    startPosition=File.ReadAllBytes(writingFilePath).Length;
				}

				dProgress = 0.0f;
				DownloadIndex = AssetCount-leftDownloadFiles.Count + 1;

				string url = Util.RemoteAssetURL(file);		
				HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url); 
				using (HttpWebResponse res = (HttpWebResponse)httpReq.GetResponse()) {
					long fileLength=res.ContentLength;

					if(startPosition>=0 && fileLength==startPosition){
						dProgress=1;
						leftDownloadFiles.RemoveAt(leftDownloadFiles.Count-1);
						// After the removal this counts the finished files instead of the current
						// one.
						DownloadIndex = AssetCount-leftDownloadFiles.Count;
						if(leftDownloadFiles.Count==0){
							DidDownload();
						}
						res.Close();
						continue;
					}

		
					// A length of 0 is treated as a file missing on the server; the entry is still
					// removed below.
					if(res.ContentLength!=0){
						
						using (Stream stream = res.GetResponseStream())
						using (Stream outStream =new FileStream(writingFilePath,FileMode.Create)) {

							long totalDownloadedByte=0;  
							byte[] bArr = new byte[1024];  
							int size = stream.Read(bArr, 0,bArr.Length);
							Debug.Log("osize "+size);


							while (size > 0) {
								totalDownloadedByte=size+totalDownloadedByte;  
								outStream.Write(bArr, 0, size);  
								size = stream.Read(bArr, 0, bArr.Length);  
								dProgress = totalDownloadedByte*1.0f / fileLength;
							}

							outStream.Close();  
							stream.Close();  
							res.Close();
						}
					}else{
						Debug.LogError("this file is not on server");
					}
				}
					
				leftDownloadFiles.RemoveAt(leftDownloadFiles.Count-1);


				if(leftDownloadFiles.Count==0){
					DidDownload();
				}
			}
		} catch (System.Exception e) {
			// A failed request or transfer ends the download; Update then shows the network alert.
			Debug.LogError(e.Message);
			downloadFailed = true;
		}


	}

	/// <summary>
	/// Called on the worker thread, so it only sets a flag for Update to handle.
	/// </summary>
	private void DidDownload(){
		Debug.Log ("DownloadAssets complete");
		bCheckedVersion = true;
	}
	
	private void DidCheckVersion(){
		Application.LoadLevel(1);
	}
	
	private void DidCheckVersionFailed(){
		GameAttribute.ShowAlert(StringManager.Instance.stringMapper.download_asset_net_error, StringManager.Instance.stringMapper.confirm, 
		                        new EventDelegate(this.CancelDownload),
		                        new EventDelegate(this.CancelDownload));
	}


	/// <summary>
	/// Deletes the existing local copy, under LocalSavePath, of each listed file.
	/// </summary>
	void ClearCach (List<string> files) {
		for (int i = 0, imax = files.Count; i < imax; i++) {
		
			string assetPath = LocalSavePath+files[i];
			if(File.Exists(assetPath)){
				File.Delete(assetPath);
			}
		}
	}

	void CreateDirectory (string Path) {	
		bool isHave= Directory.Exists(Path);
		if(!isHave){
			Directory.CreateDirectory(Path); 
		}
	}	
	
	/// <summary>
	/// Writes the bytes to the local asset bundle path, creating the folder first if needed.
	/// </summary>
	void ReplaceLocalRes (string fileName, byte[] data) {
		Debug.Log("ReplaceLocalRes");
		bool isHave= Directory.Exists(Util.LocalAssetBundlePath(string.Empty));
		if(!isHave){
			Debug.Log("no streamassets folder ");
			Directory.CreateDirectory(Util.LocalAssetBundlePath(string.Empty)); 
		}
		string localPath = Util.LocalAssetBundlePath(fileName);
		Debug.Log("file :"+localPath);
		FileStream fs = new FileStream(localPath, FileMode.Create);
		//写入Byte[]数据
		fs.Write(data, 0, data.Length);
		fs.Flush();
		fs.Close();
	}

	/// <summary>
	/// Returns the text after the first "=" in the first entry containing "version" ("version=1.2"
	/// gives "1.2"), or null if there is no such entry.
	/// </summary>
	string GetVersion(string versionFile){
		string[] reader =versionFile.Split(splitChar.ToCharArray());


		foreach (string text in reader) {
			Debug.Log("text" + text + "\n");
			if (text.Contains("version"))
			{
				Debug.Log(text.Split("=".ToCharArray())[1]);
				return text.Split("=".ToCharArray())[1];
			}
		}

		return null;
	}

	void ReadPrefabs(string versionFile){
		string[] prefabs=GetSplitedStrWithKey(versionFile,"prefabs");
		foreach(string prefab in prefabs){
			prefabFiles.Add(prefab);
		}

	}

	void ReadScenes(string versionFile){
		string[] scenes=GetSplitedStrWithKey(versionFile,"scenes");
		foreach (string scene in scenes) {
			sceneFiles.Add(scene);
		}
	}


	/// <summary>
	/// Because the loop never breaks, the last entry containing the key wins. Its value is trimmed
	/// of braces and split on commas, so "prefabs={a,b}" gives ["a","b"]. Returns null if no entry
	/// matches.
	/// </summary>
	string[] GetSplitedStrWithKey(string versionFile,string key){

		string[] reader =versionFile.Split(splitChar.ToCharArray());
		string str=string.Empty;
		string[] result=null;
		
		foreach (string text in reader) {
			Debug.Log("text" + text + "\n");
			if (text.Contains(key))
			{
				Debug.Log(text.Split("=".ToCharArray())[1]);
				str=text.Split("=".ToCharArray())[1];
				str=str.Trim("{}".ToCharArray());
				Debug.Log(str);
				result=str.Split(",".ToCharArray());
			}
		}  

		return result;
	}

	/// <summary>
	/// Aborts a worker thread that is still running when the component is destroyed.
	/// </summary>
	void OnDestroy ()
	{
		print ("Script was destroyed");
		if(	downloadThread!=null)
			downloadThread.Abort();

	}
}
