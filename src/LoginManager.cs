/*
 * Runs the client's sign-in sequence as Unity coroutines. A login is posted to the login server;
 * on success, a challenge goes to the game server named in the reply, and the resource pack is
 * checked or downloaded. Each request is an int type code followed by the message body, and each
 * reply starts with a type code that must match the expected reply before its body is parsed.
 * Results reach listeners through three multicast delegates, called once per finished request with
 * the reply code, or -1 when no reply body was parsed. Steps share state through
 * User.Instance.userInfo, which a successful login must fill before Challenge, DoGetRole or the
 * resource steps run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Protocols;
using Protocols.Util;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

public class LoginManager : MonoBehaviour
{
	/// <summary>
	/// True only while a login started by LoginUserServer is in flight. The startup login from
	/// Start neither checks nor sets it, but DoLogin clears it whenever any reply arrives.
	/// </summary>
	private bool _isLogining = false;
	/// <summary>
	/// Set once the first login attempt finishes, so the network error alert appears only if that
	/// first finished login fails.
	/// </summary>
	private bool _hasShowLoginResult = false;

	public delegate void DelegateLogin(int retCode);
	public delegate void DelegateChallenge(int retCode);
	public delegate void DelegateSaveRole(int retCode);

	/// <summary>
	/// These delegates are null while no handler is attached, and invoking a null delegate throws,
	/// which is why each Notify method checks first.
	/// </summary>
	DelegateLogin _delegateLogin = null;
	DelegateChallenge _delegateChallenge = null;
	DelegateSaveRole _delegateSaveRole = null;

	public void AddDelegateLogin(DelegateLogin d)
	{
		_delegateLogin += d;
	}
	public void RemoveDelegateLogin(DelegateLogin d)
	{
		_delegateLogin -= d;
	}
	void NotifyDelegateLogin(int retCode)
	{
		if (_delegateLogin != null) {
			_delegateLogin (retCode);
		}
	}
	
	public void AddDelegateChallenge(DelegateChallenge d)
	{
		_delegateChallenge += d;
	}
	public void RemoveDelegateChallenge(DelegateChallenge d)
	{
		_delegateChallenge -= d;
	}
	void NotifyDelegateChallenge(int retCode)
	{
		if (_delegateChallenge != null) {
			_delegateChallenge (retCode);
		}
	}
	
	public void AddDelegateSaveRole(DelegateSaveRole d)
	{
		_delegateSaveRole += d;
	}
	public void RemoveDelegateSaveRole(DelegateSaveRole d)
	{
		_delegateSaveRole -= d;
	}
	void NotifyDelegateSaveRole(int retCode)
	{
		if (_delegateSaveRole != null) {
			_delegateSaveRole (retCode);
		}
	}

	#region Singleton
	/// <summary>
	/// Set by Awake, so Instance is null until a LoginManager has woken, and after that it points
	/// at the most recently woken one.
	/// </summary>
	static LoginManager _instance = null;
	public static LoginManager Instance
	{
		get {
			return _instance;
		}
	}
	#endregion

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Starts a login as soon as the component starts, without the in-flight guard that
	/// LoginUserServer uses.
	/// </summary>
	void Start()
	{
		Init();
		Login ();
	}

	void Init()
	{
	}

	void Login()
	{
		StartCoroutine (DoLogin ());
	}

	public void LoginUserServer()
	{
		// Drops the call while a previous guarded login is still waiting for its reply.
		if (_isLogining) {
			return;
		}
		_isLogining = true;

		StartCoroutine (DoLogin ());
	}

	IEnumerator DoLogin()
	{
		BinaryOutputStream output = new BinaryOutputStream ();
		int type = 100;
		type = 103;
	
		// DefaultLogin is built with type code 103 instead of its own default of 100, and
		// login.type is the code written ahead of the body below.
		DefaultLogin login = new DefaultLogin (type);
		login.deviceId = SystemInfo.deviceUniqueIdentifier;
		Debug.Log ("===device ID"+login.deviceId);


		// Wire frame: the int type code first, then the body, posted together as the request
		// payload.
		output.WriteInt (login.type);
		login.Serialize (output);
		WWW data = new WWW ("http://203.0.113.10:6000/loginserver/", output.ToBytes ());
		// Yielding the WWW suspends the coroutine until the request completes or fails.
		yield return data;
		
		_isLogining = false;

		int retCode = -1;
		// This loop runs once. Each break leaves retCode at -1 after a transport or type error, or
		// at the server's code once the body is parsed.
		while (true)
		{
			if (!string.IsNullOrEmpty (data.error))
			{
				Debug.Log ("DoLogin Error:" + data.error);
				break;
			}
			
			BinaryInputStream input = new BinaryInputStream (data.bytes);
			type = input.ReadInt ();
			// 200 is the LoginRe type code; a reply with any other code is rejected before its
			// body is read.
			if(type != 200)
			{
				Debug.Log("DoLogin type error : " + type);
				input.Close();
				break;
			}

			Protocols.LoginRe response = new Protocols.LoginRe ();
			response.Deserialize (input);
			retCode = response.retcode;
			if(retCode != 0)
			{
				Debug.Log("DoLogin retCode : " + retCode);
				input.Close();
				break;
			}

			// The whole reply is kept as the user's info, and later steps read the game server
			// URL, userId, token and resource fields from it.
			User.Instance.userInfo = response;
			PlayerPrefs.SetString ("CurrentServerTimeKey", User.Instance.userInfo.currentServerTime.ToString ());
			Int32 time = GameAttribute.ConvertDateTimeInt(DateTime.Now);
			PlayerPrefs.SetString ("LoginLocalTimeKey", time.ToString ());

			// check login reward
			if (HomeController.instance != null && User.Instance.CheckLoginReward() && !Config.hasPopupWindowLoginRewardShowed)
			{
				GameAttribute.ShowLoginReward();
			}

			// Both follow-ups start only after a successful login because they read userInfo. The
			// challenge runs as its own coroutine, so UpdateResource starts without waiting for
			// it.
			LoginGameServer();

			UpdateResource ();

			input.Close();
			break;
		}	
	
		// Listeners hear the result before any alert, on success and on failure alike.
		NotifyDelegateLogin (retCode);

		// show login error
		if (retCode != 0 && !_hasShowLoginResult)
		{
			GameAttribute.ShowAlert (StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.ok);
		}
		_hasShowLoginResult = true;
	}

	void DidKYCheckUpdate()
	{
		Application.LoadLevel ("Home");
	}

	public void LoginGameServer()
	{
		StartCoroutine (Challenge ());
	}
	
	IEnumerator Challenge()
	{
		BinaryOutputStream output = new BinaryOutputStream ();
		
		Protocols.Challenge challenge = new Protocols.Challenge ();
		// Authenticates with the userId and token from the login reply. It posts to the gameserver
		// URL from that reply and expects a reply type of 2000.
		challenge.userId = User.Instance.userInfo.userId;
		challenge.token = User.Instance.userInfo.token;
		
		output.WriteInt (challenge.type);
		challenge.Serialize (output);
		
		WWW data = new WWW (User.Instance.userInfo.gameserver, output.ToBytes ());
		yield return data;

		int retCode = -1;
		while (true) {
			if (!string.IsNullOrEmpty (data.error)) {
				Debug.Log ("Challenge Error:" + data.error);
				break;
			}
			
			BinaryInputStream input = new BinaryInputStream (data.bytes);
			int type = input.ReadInt ();
			if (type != 2000) {
				Debug.Log ("Challenge type error : " + type);
				input.Close ();
				break;
			}
			
			Protocols.ChallengeRe challengeRe = new Protocols.ChallengeRe ();
			challengeRe.Deserialize (input);
			retCode = challengeRe.retcode;
			if (retCode != 0) {
				Debug.Log ("Challenge retCode : " + retCode);
				input.Close ();
				break;
			}
			
			input.Close ();
			break;
		}
		NotifyDelegateChallenge(retCode);
	}

	public void GetRole ()
	{
		StartCoroutine(DoGetRole());
	}

	IEnumerator DoGetRole()
	{
		BinaryOutputStream output = new BinaryOutputStream ();
		
		Protocols.SaveRole saveRole = new Protocols.SaveRole();
		// Mode 1 asks for the stored role instead of saving one. The single-space name and zero
		// score still fill the fixed body layout that Serialize always writes.
		saveRole.mode = 1;	// 0->save; 1->get
		saveRole.os = 2;
		saveRole.userId = User.Instance.userInfo.userId;
		saveRole.userName = " ";
		saveRole.score = 0;

		output.WriteInt (saveRole.type);
		saveRole.Serialize (output);
		
		WWW data = new WWW (User.Instance.userInfo.gameserver, output.ToBytes ());
		yield return data;
		int retCode = -1;
		
		while (true) {
			if (!string.IsNullOrEmpty (data.error)) {
				Debug.Log ("DoGetRole Error:" + data.error);
				break;
			}
			
			BinaryInputStream input = new BinaryInputStream (data.bytes);
			int type = input.ReadInt ();
			// 2001 is the SaveRoleRe type. The name is read only when the code is 0, and only then
			// is it copied to User.Instance.
			if (type != 2001) {
				Debug.Log ("DoGetRole type error : " + type);
				input.Close ();
				break;
			}
			
			Protocols.SaveRoleRe saveRoleRe = new Protocols.SaveRoleRe ();
			saveRoleRe.Deserialize (input);
			retCode = saveRoleRe.retcode;
			if (retCode != 0) {
				Debug.Log ("DoGetRole retCode : " + retCode);
				input.Close ();
				break;
			}
			
			User.Instance.userName = saveRoleRe.userName;

			input.Close ();
			break;
		}
		NotifyDelegateSaveRole(retCode);
	}

	/// <summary>
	/// Reuses the local activity list when the stored resource version equals the one in the login
	/// reply and the list file has text. Every other path deletes the stored version and downloads
	/// the pack. A version mismatch resets activity state first. A read exception, such as a
	/// missing file, is logged and falls through to the download.
	/// </summary>
	public void UpdateResource()
	{
		if (PlayerPrefs.HasKey (Config.RESOURCE_VERSION)) {
			try{
				string oldVersion = PlayerPrefs.GetString(Config.RESOURCE_VERSION);
				
				if (oldVersion.Equals(User.Instance.userInfo.resourceVersion)){
					string jsonString = System.IO.File.ReadAllText(Config.ACTIVITY_LIST_PATH);
					
					if (string.IsNullOrEmpty(jsonString) == false)
					{
						ItemManager.Instance.ParseActivity(jsonString);
						return;
					}
				}
				else
				{
					// clear activity state
					Config.ResetActivty();
				}
			}catch(Exception e) {
				Debug.LogError(e);
			}
		}
		
		// Because the key is removed before the download starts, an interrupted download leaves no
		// version recorded, and the next call downloads again.
		PlayerPrefs.DeleteKey (Config.RESOURCE_VERSION);
		StartCoroutine (DownloadResource ());
	}

	IEnumerator DownloadResource()
	{
		// The URL is the resource base URL with the version string appended; for example, base
		// .../res/ and version 12 give .../res/12.
		string url = User.Instance.userInfo.resourceUrl + User.Instance.userInfo.resourceVersion.ToString();
		WWW data = new WWW(url);
		yield return data;
		while (true)
		{
			if (string.IsNullOrEmpty(data.error))
			{
				try{
					// read bytes
					byte[] bytes = data.bytes;
					string folder = Config.RESOURCE_PATH;
					
					// create folder
					System.IO.Directory.CreateDirectory(folder);
					// Each entry is written to folder + platform + "_" + entry name. This
					// full-path prefix is what every resolved target path must start with.
					string destPrefix = Path.GetFullPath(folder + PlatformManager.platform + "_");
					
					// create memory stream
					System.IO.MemoryStream memStream = new System.IO.MemoryStream(bytes);
					// create zip stream
					using (ZipInputStream zipStream = new ZipInputStream(memStream))
					{
						ZipEntry zipFile = null;
						while((zipFile = zipStream.GetNextEntry()) != null)
						{
							string destname = folder + PlatformManager.platform + "_" + zipFile.Name;
							// An entry whose name climbs out of the folder, for example ../x,
							// resolves outside the prefix and is skipped.
							if (!Path.GetFullPath(destname).StartsWith(destPrefix, StringComparison.Ordinal))
							{
								Debug.Log ("Skip zip entry outside resource folder:" + zipFile.Name);
								continue;
							}

							// A directory entry has an empty file name and only creates its
							// folder. A file entry first creates its parent folder under the
							// prefixed path, then is written.
							string directoryName = Path.GetDirectoryName(zipFile.Name);
							string fileName      = Path.GetFileName(zipFile.Name);
							
							// create directory
							if (directoryName.Length > 0)
							{
								System.IO.Directory.CreateDirectory(Path.GetDirectoryName(destname));
							}
							
							// save file
							if (fileName != String.Empty)
							{
								using (FileStream fs = System.IO.File.Create(destname))
								{
									// Copies the current entry in 2048-byte chunks. Read returns 0
									// at the end of this entry, not at the end of the whole
									// archive.
									int size = 2048;
									byte[] buffer = new byte[2048];
									while(true)
									{
										size = zipStream.Read(buffer, 0, buffer.Length);
										if (size > 0)
										{
											fs.Write(buffer, 0, size);
										}
										else
										{
											break;
										}
									}
								}
							}
						}
					}
					
					// record version
					if (User.Instance.userInfo != null)
					{
						PlayerPrefs.SetString(Config.RESOURCE_VERSION, User.Instance.userInfo.resourceVersion.ToString());
						
						// parse activity
						string jsonString = File.ReadAllText(Config.ACTIVITY_LIST_PATH);
						ItemManager.Instance.ParseActivity(jsonString);
					}
					else
					{
						Debug.Log ("Error:" + data.error);
					}
				}catch(Exception e) {
					Debug.Log ("Exception:" + e);
				}
			}
			else
			{
				Debug.Log ("Error:" + data.error);
			}
			break;
		}
	}
}
